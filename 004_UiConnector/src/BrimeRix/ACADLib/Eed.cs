/*
 * Reads, appends and clears extended entity data (XData) on objects of the active document,
 * grouped under a registered application name. Each operation has a transaction overload that does
 * the work. A convenience overload taking only an ObjectId opens an open-close transaction on the
 * active document's database, delegates to it and commits. Writes first make sure the name exists
 * in the RegApp table through AddRegAppTableRecord, then rebuild the object's XData buffer. Reads
 * return the values that follow the application-name marker. The transaction overloads assume the
 * object belongs to the active document, because the RegApp table is taken from it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrimeRix.ACADLib;
public class Eed
{
    public static void EedSet(ObjectId objectId, string xdataName, object value)
    {
        Database database = Application.DocumentManager.MdiActiveDocument.Database;
        using Transaction acTrans = database.TransactionManager.StartOpenCloseTransaction();
        EedSet(acTrans, objectId, xdataName, value);
        // If the delegated call throws, Commit is skipped and disposing the transaction abandons
        // every change, including a newly added RegApp record.
        acTrans.Commit();
    }
    /// <summary>
    /// Appends one value with the given DXF code to the application's group and keeps the values
    /// already there. Example: an object holding [A, 1] and [B, "x"] that receives a call for A
    /// with value 2 ends up with [A, 1, 2] followed by [B, "x"].
    /// </summary>
    public static void EedSet(Transaction acTrans, ObjectId objectId, string xdataName, object value, DxfCode dxfCode)
    {
        try
        {
            // The name must be registered before XData naming it is assigned, because the object
            // rejects XData for an unregistered application.
            AddRegAppTableRecord(acTrans, xdataName);

            DBObject dBObject = acTrans.GetObject(objectId, OpenMode.ForWrite);
            ResultBuffer xdataResultBuffer = dBObject.XData;

            if (xdataResultBuffer == null)
            {                
                // The object has no XData at all, so the buffer is just the application marker
                // followed by the value.
                xdataResultBuffer = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, xdataName),
                new TypedValue((int)dxfCode, value));
            }
            else
            {
                ResultBuffer rbBis = dBObject.GetXDataForApplication(xdataName);
                if (rbBis == null)
                {
                    // Only other applications have data, so the new group is added at the end of
                    // the full buffer and the existing groups are written back unchanged.
                    xdataResultBuffer.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, xdataName));
                    xdataResultBuffer.Add(new TypedValue((int)dxfCode, value));
                }
                else
                {
                    // The application already has data, so the buffer is rebuilt group by group.
                    // GetXDataForApplication returns a group that starts with its own marker, so
                    // copying the whole group copies the marker too. Non-marker entries of the
                    // outer list are skipped because they are already part of those groups.
                    List<TypedValue> all = new(xdataResultBuffer.AsArray());
                    ResultBuffer tmp = new();
                    foreach (TypedValue pair in all)
                    {
                        if (pair.TypeCode == (int)DxfCode.ExtendedDataRegAppName)
                        {
                            ResultBuffer bis = dBObject.GetXDataForApplication((string)pair.Value);
                            // The comparison ignores case, so "abc" and "ABC" select the same
                            // group for the append.
                            if (string.Equals((string)pair.Value, xdataName, StringComparison.OrdinalIgnoreCase))
                                bis.Add(new TypedValue((int)dxfCode, value));
                            foreach (TypedValue entry in bis)
                                tmp.Add(entry);
                        }
                    }
                    xdataResultBuffer = tmp;
                }
            }
            dBObject.XData = xdataResultBuffer;
        }
        catch (System.Exception ex)
        {
            throw (ex);
        }
    }
    /// <summary>
    /// Picks the DXF code from the exact runtime type of value and delegates to the explicit-code
    /// overload. A long is stored under the 32-bit integer code. A float, decimal or byte matches
    /// no case and raises ArgumentException. A null value fails earlier, at GetType.
    /// </summary>
    public static void EedSet(Transaction acTrans, ObjectId objectId, string xdataName, object value)
    {
        // The name is registered before the type check, so a rejected value still leaves the
        // RegApp record in the transaction. The overload called below finds the record through Has
        // and does not add it again.
        if (AddRegAppTableRecord(acTrans, xdataName).IsNull) return;
        // The out-of-range code -9999 means that no type has matched yet.
        DxfCode DxfCode = (DxfCode)(-9999); if (value.GetType() == typeof(double)) DxfCode = DxfCode.ExtendedDataReal;
        if ((value.GetType() == typeof(int)) || (value.GetType() == typeof(long))) DxfCode = DxfCode.ExtendedDataInteger32;
        if (value.GetType() == typeof(Int16)) DxfCode = DxfCode.ExtendedDataInteger16;
        if (value.GetType() == typeof(string)) DxfCode = DxfCode.ExtendedDataAsciiString;
        if (value.GetType() == typeof(Handle)) DxfCode = DxfCode.ExtendedDataHandle;
        if (DxfCode == (DxfCode)(-9999))
        {
            // The caller's transaction is left open, so the caller decides what becomes of the
            // RegApp record added above.
            throw new ArgumentException("Parameter can only be double, int, string or Handle.");
        }
        EedSet(acTrans, objectId, xdataName, value, DxfCode);
    }
    /// <summary>
    ///  ==Hosted in MdiActiveDocument.Database. Only for current database documents.==
    /// Reads extended entity data with the specified extended data name assigned to the provided DBObject.
    /// </summary>
    /// <param name="objectId">Object identifier</param>
    /// <param name="xdataName">Extended data name</param>
    /// <param name="values">List of values</param>
    public static void EedGet(ObjectId objectId, string xdataName, ref List<object> values)
    {
        Database database = Application.DocumentManager.MdiActiveDocument.Database;
        using Transaction acTrans = database.TransactionManager.StartOpenCloseTransaction();
        EedGet(acTrans, objectId, xdataName, ref values);
        acTrans.Commit();
    }
    /// <summary>
    ///  ==Hosted in MdiActiveDocument.Database. Only for current database documents.==
    /// Reads extended entity data with the specified extended data name assigned to the provided DBObject.
    /// </summary>
    /// <param name="acTrans">Transaction</param>
    /// <param name="objectId">Object identifier</param>
    /// <param name="xdataName">Extended data name</param>
    /// <param name="values">List of values</param>
    public static void EedGet(Transaction acTrans, ObjectId objectId, string xdataName, ref List<object> values)
    {
        // Values go into a fresh list that is handed over only when the application has data. When
        // it has none, the caller's list stays as it was, which may be null.
        List<object> result = new();
        Document document = Application.DocumentManager.MdiActiveDocument;
        try
        {
            DBObject dBObject = acTrans.GetObject(objectId, OpenMode.ForRead);
            ResultBuffer resultBufferBis = dBObject.GetXDataForApplication(xdataName);
            if (resultBufferBis != null)
            {
                ResultBufferEnumerator iter = resultBufferBis.GetEnumerator();
                while (iter.MoveNext())
                {
                    TypedValue typedValue = iter.Current;
                    if (typedValue.TypeCode == (int)DxfCode.ExtendedDataRegAppName)
                        continue; // skip AppName
                    else
                        result.Add(typedValue.Value);
                }
                values = result;
            }
        }
        catch 
        { 
            // On failure the caller's transaction is left open, and the original exception is
            // replaced by a generic one.
            throw new System.Exception("Error reading XData."); 
        }
    }
    public static object EedGet(ObjectId objectId, string xdataName)
    {
        Database database = Application.DocumentManager.MdiActiveDocument.Database;
        using Transaction acTrans = database.TransactionManager.StartOpenCloseTransaction();
        var result = EedGet(acTrans, objectId, xdataName);
        acTrans.Commit();
        return result;
    }
    /// <summary>
    /// Returns only the first value after the application marker, or null when the object has no
    /// data for the name. Any later values in the group are ignored.
    /// </summary>
    public static object EedGet(Transaction acTrans, ObjectId objectId, string xdataName)
    {
        Database database = Application.DocumentManager.MdiActiveDocument.Database;
        Document document = Application.DocumentManager.MdiActiveDocument;
        try
        {
            DBObject dBObject = acTrans.GetObject(objectId, OpenMode.ForRead);
            ResultBuffer resultBufferBis = dBObject.GetXDataForApplication(xdataName);
            if (resultBufferBis != null)
            {
                ResultBufferEnumerator iter = resultBufferBis.GetEnumerator();
                while (iter.MoveNext())
                {
                    TypedValue typedValue = iter.Current;
                    if (typedValue.TypeCode != (int)DxfCode.ExtendedDataRegAppName)
                        return typedValue.Value;
                }
            }
            return null;
        }
        catch
        {
            throw new System.Exception("Error reading XData.");
        }
    }
    /// <summary>
    /// Does the same first-value lookup on an object that is already open. It uses no transaction,
    /// and exceptions pass through unchanged.
    /// </summary>
    public static object EedGet(DBObject dBObject, string xdataName)
    {
        ResultBuffer resultBufferBis = dBObject.GetXDataForApplication(xdataName);
        if (resultBufferBis != null)
        {
            ResultBufferEnumerator iter = resultBufferBis.GetEnumerator();
            while (iter.MoveNext())
            {
                TypedValue typedValue = iter.Current;
                if (typedValue.TypeCode != (int)DxfCode.ExtendedDataRegAppName)
                    return typedValue.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Clears the application's data by assigning a buffer that holds only its marker. This removes
    /// that group and leaves other applications' groups in place. Nothing is written when the
    /// object has no data for the name.
    /// </summary>
    public static void EedRemove(DBObject dBObject, string xdataName)
    {
        ResultBuffer resultBufferBis = dBObject.GetXDataForApplication(xdataName);
        if (resultBufferBis != null)
        {
            // An object opened for read is upgraded for the write and then downgraded, so the
            // caller gets it back in the mode it had.
            if (dBObject.IsWriteEnabled)
            {
                dBObject.XData = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, xdataName));
            }
            else
            {
                dBObject.UpgradeOpen();
                dBObject.XData = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, xdataName));
                dBObject.DowngradeOpen();
            }
        }
    }
    public static void EedRemove(ObjectId objectId, string xdataName)
    {
        Database database = Application.DocumentManager.MdiActiveDocument.Database;
        using Transaction acTrans = database.TransactionManager.StartOpenCloseTransaction();
        // The object is opened for read only, because EedRemove upgrades it itself when there is
        // data to remove.
        DBObject dBObject = acTrans.GetObject(objectId, OpenMode.ForRead);
        EedRemove(dBObject,xdataName);
        acTrans.Commit();
    }
    /// <summary>
    /// Does not commit; the change becomes permanent only when the caller commits its own
    /// transaction.
    /// </summary>
    public static void EedRemove(Transaction acTrans, ObjectId objectId, string xdataName)
    {
        DBObject dBObject = acTrans.GetObject(objectId, OpenMode.ForRead);
        EedRemove(dBObject, xdataName);
    }
    /// <summary>
    /// Returns the id of the RegApp record for the name. When the name is absent, the record is
    /// created in the active document's database, whatever database the target object belongs to.
    /// </summary>
    private static ObjectId AddRegAppTableRecord(Transaction acTrans, string regAppName)
    {
        Document acDoc = Application.DocumentManager.MdiActiveDocument;
        ObjectId regId = ObjectId.Null;

        // Get the RegApp table from the drawing
        RegAppTable acRegAppTbl;
        acRegAppTbl = (RegAppTable)acTrans.GetObject(acDoc.Database.RegAppTableId, OpenMode.ForRead, false);

        // Check to see if the RegApp table record already exists
        if (!acRegAppTbl.Has(regAppName))
        {
            // Add the new RegApp table record and set its properties
            acRegAppTbl.UpgradeOpen();
            RegAppTableRecord acRegAppTblRec = new();
            acRegAppTblRec.Name = regAppName;

            // Append the RegApp Table record to the RegApp Table
            // and the new RegApp table record to the transaction
            regId = acRegAppTbl.Add(acRegAppTblRec);
            // The new record must be added to the transaction so that it is committed or abandoned
            // along with it.
            acTrans.AddNewlyCreatedDBObject(acRegAppTblRec, true);
        }
        else
            regId = acRegAppTbl[regAppName];
        return regId;
    }
}
