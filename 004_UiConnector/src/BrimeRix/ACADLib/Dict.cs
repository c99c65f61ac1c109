using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using System.Linq;


namespace BrimeRix.ACADLib
{
    /// <summary>
    /// <para>Klasa opisująca funkcje robocze związane ze słownikami i słownikami obiektowymi </para>    
    /// </summary> 
    public static class Dict
    {
        /// <summary>
        /// Pobiera transakcję
        /// </summary>
        /// <param name="db">databssa</param>
        /// <returns>Ginie tranzakcja, uworzona po wywołaniu funkcji</returns>
        /// 
        private static Transaction GetTransaction(Database db)
        {
            // The open-close transaction is committed by every wrapper below, even when the inner
            // call returns false.
            return db.TransactionManager.StartOpenCloseTransaction();
        }

        // =================================================
        /// <summary> Usuwa klucz wraz z wpisami </summary>
        /// <param name="doc">dokument</param>
        /// <param name="nameDict">nazwa słownika tablicy w słownikach  "słownik0\słownik1\bazadanych"</param>
        /// <returns> <c>true</c> jeżeli usunięte; inaczej, <c>false</c> .</returns>

        public static bool DctEraseKey(Autodesk.AutoCAD.ApplicationServices.Document doc, string nameDict)
        {
            Database db = doc.Database;
            using (Transaction tr = GetTransaction(db))
            {
                var retval = DctEraseKey(tr, doc, nameDict);
                tr.Commit();
                return retval;
            }
        }

        /// <summary> Usuwa klucz wraz z wpisami </summary>
        /// <param name="doc">dokument</param>
        /// <param name="tr">Transakcja</param>
        /// <param name="nameDict">nazwa słownika tablicy w słownikach  "słownik0\słownik1\bazadanych"</param>
        /// <returns> <c>true</c> jeżeli usunięte; inaczej, <c>false</c> .</returns>

        public static bool DctEraseKey(Transaction tr, Autodesk.AutoCAD.ApplicationServices.Document doc, string nameDict)
        {
            try
            {
                DBDictionary dict = GetDictionary(doc, tr, nameDict);
                // The dictionary can only be removed through its owner, so a missing or erased
                // owner returns false.
                if (dict == null || !dict.OwnerId.IsValid || dict.OwnerId.IsErased)
                    return false;


                DBDictionary NamedOb = tr.GetObject(dict.OwnerId, OpenMode.ForWrite) as DBDictionary;
                if (NamedOb == null)
                    return false;

                ObjectId id = dict.ObjectId;
                dict.Dispose();

                // Removing the entry from the parent drops the whole branch, including every
                // record below it.
                NamedOb.Remove(id);
                return true;
            }

            catch (System.Exception)
            { }

            return false;
        }


        /// <summary> Usuwa jeden wpis w słowniku  </summary>
        /// <param name="doc">doc</param>
        /// <param name="nameDict">nazwa słownika tablicy w słownikach  "słownik0\słownik1\bazadanych"</param>
        /// <param name="nameXrec">
        /// Klucz pojedynczego wpisu (unikalna nazwa, jeżeli istnieje to jego nazwa zmienia się z cyfrowej na 
        /// dziesiętną, tylko jeżeli podana została wrtość double)
        /// </param>
        /// <returns> <c>true</c> jeżeli usunięty; inaczej, <c>false</c> .</returns>

        public static bool DctEraseRecord(Autodesk.AutoCAD.ApplicationServices.Document doc, string nameDict, string nameXrec)
        {
            Database db = doc.Database;
            using (Transaction tr = GetTransaction(db))
            {
                var retval = DctEraseRecord(tr, doc, nameDict, nameXrec);
                tr.Commit();
                return retval;
            }
        }

        /// <summary> Usuwa jeden wpis w słowniku  </summary>
        /// <param name="doc">Dokument</param>
        /// <param name="tr">Transakcja</param>
        /// <param name="nameDict">nazwa słownika tablicy w słownikach  "słownik0\słownik1\bazadanych"</param>
        /// <param name="nameXrec">
        /// Klucz pojedynczego wpisu (unikalna nazwa, jeżeli istnieje to jego nazwa zmienia się z cyfrowej na 
        /// dziesiętną, tylko jeżeli podana została wrtość double)
        /// </param>
        /// <returns> <c>true</c> jeżeli usunięty; inaczej, <c>false</c> .</returns>

        public static bool DctEraseRecord(Transaction tr, Autodesk.AutoCAD.ApplicationServices.Document doc, string nameDict, string nameXrec)
        {
            try
            {
                DBDictionary dict = GetDictionary(doc, tr, nameDict);
                // A missing dictionary makes dict null. The exception that follows is caught, and
                // the method returns false.
                if (!dict.Contains(nameXrec))
                {
                    return false;
                }

                ObjectId xrecId = dict.GetAt(nameXrec);

                if (!xrecId.IsValid || xrecId.IsErased)
                {
                    return false;
                }
                // The dictionary is opened for read by GetDictionary, so it must be upgraded
                // before Remove and downgraded afterwards.
                dict.UpgradeOpen();
                dict.Remove(xrecId);
                dict.DowngradeOpen();

                return true;
            }
            catch { };

            return false;
        }

        /// <summary>
        /// Pobiera kod wartosci badanego obiektu
        /// </summary>
        /// <param name="Object">Obiekt badany</param>
        /// <returns>kod DXF</returns>
        internal static DxfCode GetDxfCode(object Object)
        {
            if (Object is Handle)
                return DxfCode.Handle; // 5
            if (Object is string)
                return DxfCode.Text; //1
            if (Object is double)
                return DxfCode.Real; //40
            if (Object is int)
                return DxfCode.Int32; // 90
            if (Object is long)
                return DxfCode.Int64;     //160       
            // -9999 marks an unsupported type. DctSet checks for it and stops without writing.
            return (DxfCode)(-9999);
        }


        /// <summary>
        /// Identyfikuje czy obiekt jest listą
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns><c>true</c> jeżeli lista; inaczej, <c>false</c> .</returns>
        public static bool IsList(object o)
        {
            if (o == null) return false;
            // Only List<T> qualifies; arrays and other IList types are written as single values
            // and are rejected by GetDxfCode.
            return o is System.Collections.IList &&
                   o.GetType().IsGenericType &&
                   o.GetType().GetGenericTypeDefinition().IsAssignableFrom(typeof(List<>));
        }

        /// <summary>
        /// Wstawia lub pobiera słownik
        /// </summary>
        /// <param name="doc">dokument</param>
        /// <param name="tr">tranzaction</param>
        /// <param name="nameDict">nazwa słownika tablicy w słownikach  "słownik0\słownik1\bazadanych"</param>
        /// <returns>utworzony lub istniejący słownik, głęboki do właściwej gałęzi</returns>
        /// 

        private static DBDictionary SetOrGetDictionary(Autodesk.AutoCAD.ApplicationServices.Document doc, Transaction tr, string nameDict)
        {
            Database db = doc.Database;

            DBDictionary dictNOD = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite, false);

            // A path such as "A\B\C" is walked from the named-object dictionary: A, then B inside
            // A, then C inside B.
            var idsDict = nameDict.Split('\\');

            foreach (string key in idsDict)
            {
                DBDictionary dict;
                // A missing level, or one that is erased, gets a new empty dictionary, so every
                // level of the path exists on return.
                if (dictNOD.Contains(key) == false || dictNOD.GetAt(key).IsErased == true)
                {
                    dict = new DBDictionary();
                    dictNOD.SetAt(key, dict);
                    tr.AddNewlyCreatedDBObject(dict, true);
                }
                else
                {
                    dict = (DBDictionary)tr.GetObject(dictNOD.GetAt(key), OpenMode.ForWrite);
                }
                dictNOD = dict;
            }
            return dictNOD;
        }

        /// <summary> Pobiera zdefiniowany słownik </summary>
        /// <param name="doc">dokument</param>
        /// <param name="tr">tranzaction</param>
        /// <param name="nameDict">nazwa słownika tablicy w słownikach  "słownik0\słownik1\bazadanych"</param>
        /// <returns> odczytany słownik. <c>null</c> jeżeli nie istnieje;.</returns>
        /// 

        private static DBDictionary GetDictionary(Autodesk.AutoCAD.ApplicationServices.Document doc, Transaction tr, string nameDict)
        {

            ObjectId Id = GetDictionaryId(doc, tr, nameDict);

            if (!Id.IsValid) return null;

            return (DBDictionary)tr.GetObject(Id, OpenMode.ForRead);
        }

        /// <summary> 
        /// Pobiera badany słownik
        ///  </summary>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>zawiera nazwę tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para></param>
        /// <returns> <c>ObjectId</c>.</returns>

        private static ObjectId GetDictionaryId(Autodesk.AutoCAD.ApplicationServices.Document doc, Transaction tr, string nameDict)
        {

            Database db = doc.Database;

            DBDictionary dictNOD = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead, false);

            var idsDict = nameDict.Split('\\');

            foreach (string key in idsDict)
            {
                // Nothing is created here; the first missing or erased level returns
                // ObjectId.Null.
                if (dictNOD.Contains(key) == false || dictNOD.GetAt(key).IsErased == true)
                {
                    return ObjectId.Null;
                }
                else
                {
                    DBDictionary dict = (DBDictionary)tr.GetObject(dictNOD.GetAt(key), OpenMode.ForRead);
                    dictNOD = dict;
                }
            }
            return dictNOD.ObjectId;
        }

        // ==========================
        // Zapis

        /// <summary>
        /// <para> Ustawia nowy wpis do słownika  </para>
        /// <para> Zapis jest możliwy do String, Int32, Int64 i double,   </para>
        /// <para> Lista <c>List <object></c> dowolnej wartości</para>       
        /// </summary>
        /// <param name="doc">dokument</param>
        /// <param name="nameDict"> <paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec"> <paramref name="nameXrec"/> <para>Nazwa pojedynczego wpisu, która uaktualnia
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c>, <c>List<object></c>
        /// </para> </param>
        /// 
        /// <param name="valXrec">Wartość <paramref name="valXrec"/> zapisywana w bazie
        /// w odpowiednim pojedynczym wpisie, który zostanie zapisany w dictionary DWG

        /// <para> Wpisami są w szczególności: string, int, double -  najczęściej</para>
        /// <para> Zapisywane są rekordy:</para>
        /// <para> <c>"PathToFile1" "d:\Pliki\Plik1.txt"</c></para>
        ///<para> "d:\Pliki\Plik2.txt")</para>
        /// </param>
        /// 
        /// <returns> <c>true</c> dopisano; inaczej, <c>false</c> .</returns>
        /// 
        public static bool DctSet(Autodesk.AutoCAD.ApplicationServices.Document doc, string nameDict, string nameXrec, object valXrec)
        {
            bool retVar = false;
            Database db = doc.Database;
            using (Transaction tr = GetTransaction(db))
            {
                retVar = DctSet(tr, doc, nameDict, nameXrec, valXrec);
                tr.Commit();
            }
            return retVar;
        }

        /// <summary>
        /// Uaktualnia nowy wpis do słownika
        /// </summary>
        /// <param name="doc">dokument</param>
        /// <param name="tr">Transakcja</param>
        /// <param name="nameDict"> <paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec"> <paramref name="nameXrec"/> <para>Nazwa pojedynczego wpisu, który uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c>, <c>List<object></c></para> </param>
        /// 
        /// <param name="valXrec">Wartość zapisywana w bazie, o wartości pojedynczego wpisu, który zostanie zapisany w dictionary DWG
        /// Wpisami są w szczególności: string, int, double - najczęściej
        /// Zapisywane są rekordy:
        /// "PathToFile1" "d:\Pliki\Plik1.txt"
        ///                "d:\Pliki\Plik2.txt" 
        /// </param>
        /// 
        /// <returns> <c>true</c> dopisano; inaczej, <c>false</c> .</returns>
        /// 
        public static bool DctSet(Transaction tr, Autodesk.AutoCAD.ApplicationServices.Document doc, string nameDict, string nameXrec, object valXrec)
        {
            bool retVar = false;
            Database db = doc.Database;
            DBDictionary dict = null;
            Xrecord xrec = null;
            ResultBuffer rb = null;
            bool existsInRec = true;

            try
            {
                dict = SetOrGetDictionary(doc, tr, nameDict);

                // An erased entry is treated as absent and replaced by a new Xrecord.
                if (!dict.Contains(nameXrec) || dict.GetAt(nameXrec).IsErased == true)

                {
                    xrec = new Xrecord();
                    existsInRec = false;
                }

                else
                    xrec = tr.GetObject(dict.GetAt(nameXrec), OpenMode.ForWrite) as Xrecord;

                rb = new ResultBuffer();

                if (IsList(valXrec))
                {
                    var valXrecList = valXrec as System.Collections.IList;
                    foreach (var obj in valXrecList)
                    {
                        DxfCode code = GetDxfCode(obj);
                        // One unsupported element aborts the write before xrec.Data is set. An
                        // existing record keeps its old data, and a new one is never added.
                        if ((int)code == (-9999))
                        {
                            return retVar;
                        }

                        rb.Add(new TypedValue((int)(code), obj));
                    }
                }
                else
                {
                    DxfCode code = GetDxfCode(valXrec);

                    if ((int)code == (-9999))
                    {
                        return retVar;
                    }
                    rb.Add(new TypedValue((int)(code), valXrec));
                }

                // The whole record is replaced, so the old values are not merged. Writing [1, 2]
                // over ["a"] leaves only [1, 2].
                xrec.Data = rb;


                // The new Xrecord is registered with the transaction only after SetAt has given it
                // an id.
                if (!existsInRec && !dict.SetAt(nameXrec, xrec).IsNull)
                {
                    tr.AddNewlyCreatedDBObject(xrec, true);
                    retVar = true;
                }
                else if (existsInRec)
                    retVar = true;

            }
            catch (System.Exception) { }
            finally
            {
                rb?.Dispose();
                if (!existsInRec && xrec != null && xrec.ObjectId.IsNull)
                    xrec.Dispose();
            }

            return retVar;
        }

        // =================================================
        //Odczyt
        /// <summary>
        /// <para> Pobiera wpis do słownika  dla danego kodu, którego KEY jest określony w
        /// <paramref name="nameXrec"/> <para>Zapis jest możliwy do String, Int32, Int64 i double, Handle,</para>
        ///  Te typy zwracają  List <object></object></para>   
        /// <para> Typu obiektowego List <object>
        /// </para>       
        /// </summary>  
        /// <param name="doc">dokument</param>
        /// <param name="nameDict">
        /// <paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec"> <paramref name="nameDict"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c> adslownika zagnieżdżonego nameDict</para> </param>
        /// <param name="valXrec">  Dostarcza wartości słownika
        /// Wpisami są w szczególności: string, int, double - najczęściej, Handle, Zapisywane są rekordy:
        /// <para> "PathToFile1" "d:\Pliki\Plik1.txt"</para>
        ///<para> "d:\Pliki\Plik2.txt"</para>  , jeżeli valXrec nie jest liczbą to zwracana jest wartość jako string
        /// </param>


        /// <returns> <c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        /// 
        ///
        /// <remarks>Jeżeli wartość nie będzie rzutowana na typ int, double, long, Handle to wyrzucony zostanie wyjątek niezdefiniowanej wartości w tabeli.
        /// </remarks>

        public static long DctGetObjects(Autodesk.AutoCAD.ApplicationServices.Document doc,
            string nameDict, string nameXrec, ref List<object> valXrec)
        {
            long i = 0;
            Database db = doc.Database;
            using (Transaction tr = GetTransaction(db))
            {
                i = DctGetObjects(tr, doc, nameDict, nameXrec, ref valXrec);
                tr.Commit();
            }
            return i;
        }

        /// <summary>
        /// <para>Pobiera wpis do słownika  dla danego kodu, którego KEY jest określony w
        /// <paramref name="nameXrec"/> <para>Zapis jest możliwy do String, Int32, Int64 i double, Handle,</para>
        ///  Te typy zwracają  List<object></object></para>   
        /// <para> Typu obiektowego List<object></para>       
        /// </summary> 
        /// <param name="doc">dokument</param>
        /// <param name="tr">Transakcja</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec"> <paramref name="nameDict"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza wartości słownika
        /// Wpisami są w szczególności: string, int, double - najczęściej, Handle, Zapisywane są rekordy:
        /// "PathToFile1" "d:\Pliki\Plik1.txt"
        ///                "d:\Pliki\Plik2.txt" , jeżeli valXrec nie jest liczbą to zwracana jest wartość jako string
        /// </param>
        /// <returns><c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        ///
        /// <remarks>Jeżeli wartość nie będzie rzutowana na typ int, double, long, Handle to wyrzucony zostanie wyjątek niezdefiniowanej wartości w tabeli.
        /// </remarks>


        public static long DctGetObjects(Transaction tr, Autodesk.AutoCAD.ApplicationServices.Document doc,
            string nameDict, string nameXrec, ref List<object> valXrec)
        {
            long retVal = 0;

            // The caller's list is always cleared or created, so it is empty whenever 0 is
            // returned.
            if (valXrec == null)
                valXrec = new List<object>();
            else valXrec.Clear();

            Xrecord xrec = null;
            ResultBuffer rb = null;

            try
            {
                DBDictionary dict = GetDictionary(doc, tr, nameDict);

                if (dict == null) return 0;

                // Entries are scanned linearly, and only the first key that matches is read.
                foreach (DBDictionaryEntry entry in dict)
                {
                    if (entry.m_key == nameXrec)
                    {
                        xrec = tr.GetObject(dict.GetAt(entry.m_key), OpenMode.ForRead, false) as Xrecord;
                        if (xrec == null) return 0;

                        if ((rb = xrec.Data) != null)
                        {

                            TypedValue[] arrayTypes = rb.AsArray();

                            foreach (TypedValue tv in arrayTypes)
                            {
                                if (tv.TypeCode == 1)
                                {
                                    // Codes 1, 5, 40, 90 and 160 add values; other codes are
                                    // counted but not added, so the count can exceed the list
                                    // length.
                                    valXrec.Add(tv.Value.ToString());
                                }

                                if (tv.TypeCode == 90 || tv.TypeCode == 160)
                                {
                                    valXrec.Add(tv.Value);
                                }

                                if (tv.TypeCode == 5)
                                {
                                    // The handle's text form is parsed as hexadecimal, so a value
                                    // shown as "1A" becomes handle 26.
                                    var handle = new Handle(Convert.ToInt64(tv.Value.ToString(), 16));
                                    valXrec.Add(handle);
                                }

                                if (tv.TypeCode == 40)
                                {
                                    double? val = (double?)tv.Value;
                                    valXrec.Add(val);
                                }                          
                                retVal++;
                            }
                        }
                        break;
                    }
                }
            }
            catch
            { }

            return retVal;
        }

        /// <summary>  
        /// <para>Pobiera wpis do słownika  dla danego kodu</para>   
        /// <para> Typu string, double, handle, zwraca obiekt object</para>      
        /// </summary> 
        /// <param name="doc">dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza wartości słownika
        /// Wpisami są w szczególności: string, int, double - najczęściej,​​, Handle, Zapisywane są rekordy:
        /// "PathToFile1" "d:\Pliki\Plik1.txt"
        /// "d:\Pliki\Plik2.txt"
        /// </param>
        /// <returns><c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        /// 
        /// <remarks>Jeżeli wartość nie będzie rzutowana na typ int, double, long, Handle to wyrzucony zostanie wyjątek niezdefiniowanej wartości w tabeli.
        /// </remarks>

        public static bool DctGetObject(Autodesk.AutoCAD.ApplicationServices.Document doc,
                     string nameDict, string nameXrec, ref object valXrec)
        {
            List<object> collectionRetMember = new List<object>();
            long collectionMembers = DctGetObjects(doc, nameDict, nameXrec, ref collectionRetMember);


            // Exactly one typed value is required, so a multi-value record fails here.
            if (collectionMembers != 1)
                return false;

            valXrec = collectionRetMember[0];
            return true;
        }

        /// <summary>       
        /// <para>Pobiera wpis do słownika  dla danego kodu</para>   
        /// <para> Typu ​​string, double, handle, zwraca obiekt object</para>      
        /// </summary> 
        /// <param name="doc">dokument</param>
        /// <param name="tr">tranzaction</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza wartości słownika
        /// Wpisami są w szczególności: string, int, double - najczęściej,​​ Handle. Zapisywane są rekordy:
        /// <para> "PathToFile1" "d:\Pliki\Plik1.txt"</para>    
        /// <para> "d:\Pliki\Plik2.txt"</para>    
        /// </param>
        /// <returns> <c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        /// 
        /// <remarks>Jeżeli wartość nie będzie rzutowana na typ int, double, long, Handle to wyrzucony zostanie wyjątek niezdefiniowanej wartości w tabeli.
        /// </remarks>
        ///
        public static bool DctGetObject(Transaction tr, Autodesk.AutoCAD.ApplicationServices.Document doc,
        string nameDict, string nameXrec, ref object valXrec)
        {
            List<object> collectionRetMember = new List<object>();
            long collectionMembers = DctGetObjects(tr, doc, nameDict, nameXrec, ref collectionRetMember);


            if (collectionMembers != 1)
                return false;

            valXrec = collectionRetMember[0];
            return true;
        }

        /// <summary> 
        /// <para>Pobiera wpis do słownika  dla danego kodu, który zwraca string</para>  
        /// <para> Typu string</para>      
        /// </summary> 
        /// <param name="doc">Dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza wartości słownika
        ///​​ Zapisywane są rekordy:
        /// <para> "PathToFile1" "d:\Pliki\Plik1.txt"</para> 
        /// <para> "d:\Pliki\Plik2.txt"</para>  
        /// </param>
        /// <returns> <c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        /// 

        public static bool DctGet(Autodesk.AutoCAD.ApplicationServices.Document doc,
                      string nameDict, string nameXrec, ref string valXrec)
        {
            object valXrecObj = null;

            bool success = Dict.DctGetObject(doc, nameDict, nameXrec, ref valXrecObj);

            if (valXrecObj == null || !success) return false;

            // A record holding a double or a handle returns false, and valXrec is left unchanged.
            if (valXrecObj is string)
            {
                valXrec = valXrecObj as string;
                return success;
            }

            return false;
        }

        /// <summary> 
        /// <para>Pobiera wpis do słownika  dla danego kodu</para> 
        /// <para> Typu double</para>      
        /// </summary> 
        /// <param name="doc">Dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza wartości słownika
        ///​​ typu double
        /// </param>
        /// <returns> <c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        /// 

        public static bool DctGet(Autodesk.AutoCAD.ApplicationServices.Document doc,
            string nameDict, string nameXrec, ref double valXrec)
        {
            object valXrecObj = null;

            bool success = Dict.DctGetObject(doc, nameDict, nameXrec, ref valXrecObj);

            if (valXrecObj == null || !success) return false;

            if (valXrecObj is double)
            {
                valXrec = (double)valXrecObj;
                return true;
            }

            return false;
        }

        /// <summary> 
        /// <para>Pobiera wpis do słownika  dla danego kodu</para> 
        /// <para> Typu Handle</para>      
        /// </summary> 
        /// <param name="doc">Dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza wartości słownika
        ///​​ typu Handle
        /// </param>
        /// <returns> <c>true</c> pobrano; inaczej, <c>false</c> .</returns>
        /// 

        public static bool DctGet(Autodesk.AutoCAD.ApplicationServices.Document doc,
            string nameDict, string nameXrec, ref Handle valXrec)
        {
            object valXrecObj = null;

            bool success = Dict.DctGetObject(doc, nameDict, nameXrec, ref valXrecObj);

            if (valXrecObj == null || !success) return false;

            if (valXrecObj is Handle)
            {
                valXrec = (Handle)valXrecObj;
                return true;
            }

            return false;
        }

        /// <summary> 
        /// <para>Pobiera lista wpisów do słownika  dla danego kodu</para> 
        /// <para> Typu Handle</para>      
        /// </summary> 
        /// <param name="doc">dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza listę wartości słownika
        ///​​ typu Handle</param>
        /// <returns>Ilosc pobranych rekordów,  <c>0</c> jeżeli nie pobrano</returns>
        /// 

        public static long DctGet(Autodesk.AutoCAD.ApplicationServices.Document doc,
        string nameDict, string nameXrec, ref List<Handle> valXrec)
        {
            List<object> valXrecObj = null;
            // The list is always replaced, even when nothing is found.
            valXrec = new List<Handle>();

            long retVal = Dict.DctGetObjects(doc, nameDict, nameXrec, ref valXrecObj);

            if (valXrecObj == null) return 0;

            if (!IsList(valXrecObj))
                return 0;
            int count = 0;
            foreach (object o in valXrecObj)
            {
                // Non-handle values are skipped, so the count returned can be smaller than the
                // count of stored values.
                if (o != null && o is Handle)
                {
                    try
                    {
                        valXrec.Add((Handle)o);
                        count++;
                    }
                    catch { }
                }
            }

            return count;
        }

        /// <summary> 
        /// <para>Pobiera lista wpis do słownika  dla danego kodu</para> 
        ///       
        /// </summary> 
        /// <param name="doc">dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza listę wartości słownika
        ///​​ typu string
        /// </param>
        /// <returns>Ilosc pobranych rekordów,  <c> 0 </c> jeżeli nie pobrano</returns>
        /// 


        public static long DctGet(Autodesk.AutoCAD.ApplicationServices.Document doc,
                      string nameDict, string nameXrec, ref List<string> valXrec)
        {
            List<object> valXrecObj = null;

            long retVal = Dict.DctGetObjects(doc, nameDict, nameXrec, ref valXrecObj);

            if (valXrecObj == null) return 0;

            try
            {
                // A mixed record makes Cast throw. The caller then gets null and 0, not a partial
                // list.
                List<string> valCol = valXrecObj.Cast<string>().ToList();
                valXrec = valCol;
                return retVal;
            }

            catch { }

            valXrec = null;
            return 0;
        }

        /// <summary>  
        /// <para>Pobiera lista wpisu do słownika  dla danego kodu</para> 
        /// <para> ​​Typu double​​</para>
        /// </summary> 
        /// <param name="doc">dokument</param>
        /// <param name="nameDict"><paramref name="nameDict"/> <para>Nazwa tablicy w słownikach zagnieżdżonych np.
        ///<c>słownik0\słownik1\bazadanych</c> która przechoduje rekordy.</para> </param>
        /// <param name="nameXrec">
        /// <paramref name="nameXrec"/>
        /// <para>Nazwa pojedynczego wpisu, która uaktualnia 
        /// lub zapisuje dane w <c>string</c>, <c>int</c> lub <c>double</c></para> </param>
        /// <param name="valXrec">Dostarcza listę wartości słownika
        ///​​ typu double
        /// </param>
        /// <returns>Ilosc pobranych rekordów, <c>0</c> jeżeli nie pobrano</returns>
        /// 


        public static long DctGet(Autodesk.AutoCAD.ApplicationServices.Document doc,
            string nameDict, string nameXrec, ref List<double> valXrec)
        {
            List<object> valXrecObj = null;

            long retVal = Dict.DctGetObjects(doc, nameDict, nameXrec, ref valXrecObj);

            if (valXrecObj == null) return 0;

            try
            {
                // Cast<double> unboxes exactly, and the stored values are boxed doubles, so any
                // string or handle in the record gives null and 0.
                List<double> valCol = valXrecObj.Cast<double>().ToList();
                valXrec = valCol;
                return retVal;
            }

            catch { }

            valXrec = null;
            return 0;
        }


        /// <summary> Pobiera klucze wewnątrz dictionary aktywnego dokumentu, otwiera i zamyka własną transakcję
        /// </summary>
        /// <param name="nameDict">"D\dictionary1\dictionary0\" lub "D\dictionary1\dictionary0\baza danych" </param>
        /// <param name="keys">Wskazuje obecne wpisy</param>
        /// <returns>Ilość znalezionych wpisów</returns>

        public static int GetKeys(string nameDict, ref List<string> keys)
        {
            int i = 0;

            // This always uses the active document. The rest of the class works on an explicit
            // document.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = GetTransaction(db))
            {
                i = GetKeys(tr, nameDict, ref keys);
                tr.Commit();
            }
            return i;
        }

        /// <summary>
        /// Pobiera klucze wewnątrz dictionary
        /// </summary>
        /// <param name="tr">Transakcja</param>
        /// <param name="nameDict">"D\dictionary1\dictionary0\" lub "D\dictionary1\dictionary0\baza danych" </param>
        /// <param name="keys">Wskazuje obecne wpisy</param>
        /// <returns>Ilość znalezionych wpisów</returns>

        public static int GetKeys(Transaction tr, string nameDict, ref List<string> keys)
        {
            int i = 0;
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // An empty path lists the top-level named-object dictionary itself.
            if (nameDict.Length > 0)
            {

                try
                {
                    DBDictionary subDict = GetDictionary(doc, tr, nameDict);
                    if (subDict == null) return 0;
                    foreach (DBDictionaryEntry entry in subDict)
                    {

                        // Keys are appended without clearing, so the caller's earlier entries stay
                        // in the list. A null list throws here, and the exception is swallowed,
                        // returning 0.
                        keys.Add(entry.m_key);
                        i++;
                    }
                }
                catch (System.Exception)
                { }
            }
            else
            {
                DBDictionary dictNOD = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead, false);

                foreach (DBDictionaryEntry entry in dictNOD)
                {
                    keys.Add(entry.m_key);
                    i++;
                }
            }
            return i;
        }
    }
}
