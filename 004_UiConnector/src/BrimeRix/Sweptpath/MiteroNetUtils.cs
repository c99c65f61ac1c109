/*
 * Static helpers for an AutoCAD plug-in: point conversions and comparisons, parsing of feet-inch,
 * slope and number-range strings, list reordering, polygon containment tests, drawing-database
 * queries, layer creation, and translation of ribbon tabs and menu groups. Most database helpers
 * open their own transaction, usually on the active document's database. GetTextStyleId,
 * LayerIdFromName and GetLayerColor instead read through a transaction the caller passes in, so
 * that transaction must belong to the database they query. ToDecimalFeet is built on
 * LeftOfDelimiter and RightOfDelimiter, and both IsCrossing overloads reduce to IsInPolygon.
 * TranslateCUI is the entry for translation: it calls TranslateRibbonAndMenu, which calls
 * TranslateTooltip for each ribbon item.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Windows;
using Mitero.Translations;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace BrimeRix.Sweptpath
{
    public static class MiteroNetUtils
    {
        private static int _idleCount = 0;
        private static string? _ribbonTabId;
        private static string? _menuGroupName;

        public static string GetAcadProdID()
        {
            return string.Empty;
        }

        public static string GetC3DAppProgId()
        {
            return string.Empty;
        }

        public static bool IsCivil3D()
        {
            // Asks the command registry about the AeccToolSpace command name; any answer other
            // than the flag value 4 is taken as Civil 3D being present.
            return (Autodesk.AutoCAD.Internal.Utils.IsCommandNameInUse("AeccToolSpace") != (Autodesk.AutoCAD.Internal.CommandTypeFlags)4);
        }

        public static Point3d To3D(this Point2d pt2D)
        {
            return new Point3d(pt2D.X, pt2D.Y, 0.0);
        }

        public static Point2d To2D(this Point3d pt3D)
        {
            return new Point2d(pt3D.X, pt3D.Y);
        }

        /// <summary>
        /// Unlike To2D, this keeps the Point3d type and only sets Z to 0, so the result can go
        /// straight into 3D APIs.
        /// </summary>
        public static Point3d Flatten(this Point3d pt3D)
        {
            return new Point3d(pt3D.X, pt3D.Y, 0.0);
        }

        /// <summary>
        /// double.ToString uses the current culture, so a culture with a decimal comma gives "1,5";
        /// swapping the comma for a period yields "1.5", which AutoCAD command input accepts.
        /// </summary>
        public static string ToACADString(this double inDouble)
        {
            return inDouble.ToString().Replace(',', '.');
        }

        /// <summary>
        /// Bounds are inclusive and Z is ignored. The test assumes minPoint is the lower-left
        /// corner; with the corners swapped it always returns false.
        /// </summary>
        public static bool IsPointInBox(Point3d pt, Point3d minPoint, Point3d maxPoint)
        {
            if (pt.X >= minPoint.X && pt.X <= maxPoint.X && pt.Y >= minPoint.Y && pt.Y <= maxPoint.Y)
                return true;
            else
                return false;
        }

        /// <summary>
        /// When the delimiter is missing, IndexOf gives -1 and the substring starts at
        /// delimiter.Length - 1. For a one-character delimiter that returns the whole string, which
        /// ToDecimalFeet relies on for input with no feet part.
        /// </summary>
        public static string RightOfDelimiter(string original, string delimiter)
        {
            int index = original.IndexOf(delimiter);
            return original.Substring(index + delimiter.Length);
        }

        /// <summary>
        /// Unlike RightOfDelimiter, a missing delimiter gives an empty string rather than part of
        /// the input.
        /// </summary>
        public static string LeftOfDelimiter(string original, string delimiter)
        {
            int index = original.IndexOf(delimiter);
            if (index < 0)
                return "";
            return original.Substring(0, index);
        }

        /// <summary>
        /// Example "5'6\"": the feet part is "5", the text left of the quote is "5'6", and right of
        /// the apostrophe that leaves "6", so the result is 5 + 6/12 = 5.5. Input "6\"" has no
        /// apostrophe, so feet is "0" and inches is the whole "6", giving 0.5.
        /// </summary>
        public static string ToDecimalFeet(this string inString)
        {
            // For "5'" the inch part comes out empty: there is no quote, so LeftOfDelimiter
            // returns "", and the default of "0" below then gives 5.
            string strFeet = LeftOfDelimiter(inString, "'");
            string strInch = RightOfDelimiter(LeftOfDelimiter(inString, "\""), "'");
            if (strFeet == "")
                strFeet = "0";
            if (strInch == "")
                strInch = "0";
            // Both parsing and the returned text use the current culture's number format, unlike
            // ToACADString.
            return (Convert.ToDouble(strFeet) + (Convert.ToDouble(strInch) / 12)).ToString();
        }

        /// <summary>
        /// Reads "rise:run" style text as the second number divided by the first: "2:1" gives 0.5
        /// and "1:3" gives 3.
        /// </summary>
        public static double SlopeToGrade(this string inString)
        {
            string[] split = inString.Split(':');
            // Without a colon, Split yields a single element and split[1] throws
            // IndexOutOfRangeException. A first number of 0 gives infinity rather than an
            // exception, because this is double division.
            return Convert.ToDouble(split[1]) / Convert.ToDouble(split[0]);
        }

        /// <summary>
        /// Returns true only when the whole form fits inside the working area of one screen. A form
        /// that straddles two monitors, or overlaps a taskbar, counts as off-screen.
        /// </summary>
        public static bool IsOnScreen(Form form)
        {
            Screen[] screens = Screen.AllScreens;
            foreach (Screen screen in screens)
            {
                Rectangle formRectangle = new Rectangle(form.Left, form.Top, form.Width, form.Height);

                if (screen.WorkingArea.Contains(formRectangle))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Extension method for generic lists
        /// Allows moving an item to a new index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="oldIndex"></param>
        /// <param name="newIndex"></param>
        public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
        {
            // An out-of-range oldIndex or newIndex throws ArgumentOutOfRangeException from the
            // list.
            var item = list[oldIndex];
            list.RemoveAt(oldIndex);

            // newIndex therefore means "the slot before which the item goes in the original list".
            // Example: [a,b,c,d] with Move(0,2) removes a, lowers newIndex to 1 and gives
            // [b,a,c,d]. Move(0,4) lowers it to 3 and appends a at the end.
            if (newIndex > oldIndex) newIndex--;
            // the actual index could have shifted due to the removal

            list.Insert(newIndex, item);
        }

        /// <summary>
        /// Extension method for generic lists
        /// Allows moving an item to a new index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="newIndex"></param>
        public static void Move<T>(this List<T> list, T item, int newIndex)
        {

            // A null item, or one not found in the list, leaves the list unchanged. Remove and
            // IndexOf both act on the first equal element, so with duplicates the same occurrence
            // is moved.
            if (item != null)
            {
                var oldIndex = list.IndexOf(item);

                if (oldIndex > -1)
                {
                    list.Remove(item);

                    if (newIndex > oldIndex) newIndex--;
                    // the actual index could have shifted due to the removal

                    list.Insert(newIndex, item);
                }
            }

        }

        /// <summary>
        /// Decimal places used by the two-argument IsEqualTo, so points equal to 6 places compare
        /// equal.
        /// </summary>
        private static int _globalToll = 6;

        /// <summary>
        /// Compares each coordinate after rounding to tollerance decimal places, not by distance.
        /// With 6 places, 1.0000004 and 1.0000006 round to 1.0 and 1.000001 and so differ, although
        /// they are only 2e-7 apart. Math.Round throws ArgumentOutOfRangeException for a precision
        /// outside 0 to 15.
        /// </summary>
        public static bool IsEqualTo(this Point3d pt1, Point3d pt2, int tollerance)
        {
            if (Math.Round(pt1.X, tollerance) != Math.Round(pt2.X, tollerance)) return false;
            if (Math.Round(pt1.Y, tollerance) != Math.Round(pt2.Y, tollerance)) return false;
            if (Math.Round(pt1.Z, tollerance) != Math.Round(pt2.Z, tollerance)) return false;
            return true;
        }

        public static bool IsEqualTo(this Point3d pt1, Point3d pt2)
        {
            return IsEqualTo(pt1, pt2, _globalToll);
        }

        /// <summary>
        /// Reads the layer table of the active document and returns the names in sorted order.
        /// </summary>
        public static string[] GetExistingLayerNames()
        {
            Database db;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            List<string> items = new List<string>();

            #region get layer names of db

            // An open-close transaction is enough because every record is only opened for read.
            using (Transaction trans = db.TransactionManager.StartOpenCloseTransaction())
            {
                LayerTableRecord layerTableRecord = null;
                LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead, false) as LayerTable;

                foreach (ObjectId id in layerTable)
                {
                    layerTableRecord = trans.GetObject(id, OpenMode.ForRead, false) as LayerTableRecord;
                    items.Add(layerTableRecord.Name);
                }
                trans.Commit();
            }

            #endregion
            // Sorts with the default culture-aware string comparison, so the order can depend on
            // the current culture.
            items.Sort();

            return items.ToArray();
        }

        /// <summary>
        /// currentStyle receives the name of the style whose id matches the database's current text
        /// style. It stays empty when none matches.
        /// </summary>
        public static string[] GetExistingTextStyleNames(ref string currentStyle)
        {
            Database db;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            // Cleared first, so a value passed in never survives when no record matches the
            // current style.
            currentStyle = string.Empty;

            List<string> items = new List<string>();

            #region get text style names of db

            using (Transaction trans = db.TransactionManager.StartOpenCloseTransaction())
            {
                TextStyleTableRecord textTableRecord = null;
                TextStyleTable textTable = trans.GetObject(db.TextStyleTableId, OpenMode.ForRead, false) as TextStyleTable;

                foreach (ObjectId id in textTable)
                {
                    textTableRecord = trans.GetObject(id, OpenMode.ForRead, false) as TextStyleTableRecord;
                    // Records with an empty name are left out of the list, but the current-style
                    // check below still runs for them.
                    if (textTableRecord.Name != string.Empty)
                        items.Add(textTableRecord.Name);
                    if (id.Equals(db.Textstyle))
                        currentStyle = textTableRecord.Name;
                }
                trans.Commit();
            }

            #endregion
            items.Sort();

            return items.ToArray();
        }


        public static string[] GetExistingTextStyleNames()
        {
            string currentStyle = string.Empty;
            return GetExistingTextStyleNames(ref currentStyle);
        }

        /// <summary>
        /// Names come back in dictionary order, not sorted like the layer and text style lists.
        /// </summary>
        public static List<string> GetExistingTableStyleNames()
        {
            Database db;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

            List<string> items = new List<string>();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                DBDictionary tableStyleDictionary = (DBDictionary)trans.GetObject(db.TableStyleDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in tableStyleDictionary)
                {
                    TableStyle tableStyle = (TableStyle)trans.GetObject((ObjectId)entry.Value, OpenMode.ForRead);
                    // Contains keeps each name only once.
                    if (!items.Contains(tableStyle.Name))
                    {
                        items.Add(tableStyle.Name);
                    }
                }
                trans.Commit();
            }

            return items;
        }


        /// <summary>
        /// Reads through the caller's transaction but takes the table from the active document's
        /// database, so tr must be a transaction of that database.
        /// </summary>
        public static ObjectId GetTextStyleId(Transaction tr, string name)
        {
            Database database = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            TextStyleTableRecord textTableRecord = null;
            TextStyleTable textTable = tr.GetObject(database.TextStyleTableId, OpenMode.ForRead, false) as TextStyleTable;

            foreach (ObjectId id in textTable)
            {
                textTableRecord = tr.GetObject(id, OpenMode.ForRead, false) as TextStyleTableRecord;
                // The comparison is an exact, case-sensitive match against each record in turn.
                // ObjectId.Null comes back when nothing matches.
                if (textTableRecord.Name == name)
                    return textTableRecord.ObjectId;
            }

            return ObjectId.Null;
        }

        public static bool IsSameAutoCADRunning()
        {
            return false;
        }

        /// <summary>
        /// UseShellExecute with the "open" verb lets the shell choose the program associated with
        /// the file type, so a document path opens in its viewer rather than being run as an
        /// executable.
        /// </summary>
        public static void ProcessStartEx(string path)
        {
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(path);
            psi.UseShellExecute = true;
            psi.Verb = "open";

            System.Diagnostics.Process.Start(psi);
        }

        /// <summary>
        /// 
        /// Accepts only numbers and delimiters: whitespace, '-', ','
        /// 
        /// We can define ranges for example: "1,2-5, 9"  will be converted to -> "1,2,3,4,5,9" and we will add the values ('distinct') in a List
        /// Also cannot accept inversed ranges: For example "6-1"
        /// and : "--"
        /// 
        /// </summary>
        /// <param name="numbers"></param>
        /// <returns></returns>
        public static List<uint> GetUintListFromString(string numbers)
        {
            //using for input validation
            char[] allowedChars = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', ' ', '-', ',' };

            // Any other character, including tabs or a sign other than '-', rejects the whole
            // input with null.
            foreach (char c in numbers)
            {
                if (!(allowedChars.Contains(c)))
                {
                    //there's a character in the string that is not allowed
                    return null;
                }
            }

            // An empty string or a trailing comma produces an empty piece, which fails conversion
            // below and returns null.
            string[] split = numbers.Split(',');

            List<uint> values = new List<uint>();


            foreach (string s in split)
            {
                // Spaces are removed only from the working copy; the "--" check below looks at the
                // original piece.
                string tempString = s.Replace(" ", "");


                // Because this check runs before spaces are removed, "1- -3" passes it, but then
                // splits into three parts and is rejected by the length check.
                if (s.Contains("--")) return null;

                if (tempString.Contains('-'))
                {
                    string[] s1 = tempString.Split('-');

                    // "-5" splits into "" and "5", so the length is 2, but the empty left side
                    // fails conversion and returns null.
                    if (s1.Length != 2) return null;

                    //we have a range
                    try
                    {
                        uint val1 = Convert.ToUInt32(s1[0]);
                        uint val2 = Convert.ToUInt32(s1[1]);

                        if (val2 < val1) return null; //inversed range: for example: '6-1'

                        // Ranges are expanded item by item and duplicates are kept, so "1-3,2"
                        // yields 1,2,3,2. The counter is a ulong, so a range ending at
                        // uint.MaxValue stops after the last value.
                        for (ulong i = val1; i <= val2; i++)
                        {
                            values.Add((uint)i);
                        }
                    }
                    catch
                    {
                        //cannot convert to positve integer value
                        return null;
                    }

                }
                else
                {
                    //it's for sure a number because we only alowed numbers in the input string
                    try
                    {
                        // A value above uint.MaxValue throws OverflowException here, and the catch
                        // turns it into null.
                        uint val1 = Convert.ToUInt32(tempString);
                        values.Add(val1);
                    }
                    catch
                    {
                        //cannot convert to positve integer value
                        return null;
                    }
                }


            }


            // Example "1, 3-5,5" gives 1, 3, 4, 5, 5. The order follows the input and duplicates
            // stay.
            return values;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="poly">A polygon that, eventually, can contain the 'p' point</param>
        /// <param name="p">A point that which might be contained in the 'poly'</param>
        /// <returns></returns>
        public static bool IsInPolygon(Point3dCollection poly, Point3d p)
        {
            // Edges run from each point to the next, wrapping from the last point back to the
            // first; a repeated first point at the end adds only a zero-length edge, which never
            // counts. Fewer than two points means no edge and a result of false.
            int polygonLength = poly.Count;
            int i = 0;
            bool inside = false;
            for (i = 0; i < polygonLength; i++)
            {
                int j = (i + 1) % polygonLength;

                // Even-odd ray cast toward +X. The half-open test (one end <= p.Y, the other >
                // p.Y) counts a ray that passes exactly through a shared vertex once, and skips
                // horizontal edges.
                if (poly[i].Y <= p.Y && poly[j].Y > p.Y ||
                    poly[j].Y <= p.Y && poly[i].Y > p.Y)
                {
                    // The Y test above guarantees that the two Y values differ, so the divisor is
                    // never zero. vt is the fraction along the edge where it meets the horizontal
                    // line through p.
                    double vt = (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y);
                    // Only crossings strictly right of p toggle the state. For the square
                    // (0,0),(2,0),(2,2),(0,2) and p=(1,1), just the edge at x=2 counts, so the
                    // result is true. A point on the left edge counts as inside, but one on the
                    // right edge does not.
                    if (p.X < poly[i].X + vt * (poly[j].X - poly[i].X))
                        inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// returns true if polygon1 contains any of the points in polygon2
        /// </summary>
        /// <param name="polygon1"></param>
        /// <param name="polygon2"></param>
        /// <returns></returns>
        public static bool IsCrossing(Point3dCollection polygon1, Point3dCollection polygon2)
        {
            // The result depends only on whether some vertex of polygon2 lies inside polygon1. The
            // loop stops at the first vertex found inside.
            foreach (Point3d pt in polygon2)
            {
                if (IsInPolygon(polygon1, pt)) return true;
            }
            return false;
        }


        /// <summary>
        /// returns true if polygon contains any of the points of extents3D
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="extents3D"></param>
        /// <returns></returns>
    public static bool IsCrossing(Point3dCollection polygon, Extents3d extents3D)
    {
        //extents3D represent two opposite points of the rectangle

        //we need to compute the rest of 2 points of the rectangle ourselves
        Point3d pt1 = extents3D.MinPoint;
        Point3d pt3 = extents3D.MaxPoint;

        // The other two corners take pt1's Z; IsInPolygon ignores Z anyway.
        Point3d pt2 = new Point3d(pt3.X, pt1.Y, pt1.Z);
        Point3d pt4 = new Point3d(pt1.X, pt3.Y, pt1.Z);

        // The corners are ordered around the rectangle, but only their containment in polygon is
        // tested.
        Point3dCollection polygon2 = new Point3dCollection(new Point3d[] { pt1, pt2, pt3, pt4 });


        return IsCrossing(polygon, polygon2);
    }

        /// <summary>
        /// Unlike most helpers here, this reads HostApplicationServices.WorkingDatabase rather than
        /// the active document's database.
        /// </summary>
        public static bool LayerExists(string layerName)
        {
            bool found = false;
            Database db = HostApplicationServices.WorkingDatabase;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable tbl = (tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable);
                if (tbl.Has(layerName))
                    found = true;
                // Aborting discards nothing, because the table is only read.
                tr.Abort();
            }
            return found;
        }

        /// <summary>
        /// tr must belong to the working database, since the layer table is taken from it.
        /// </summary>
        public static ObjectId LayerIdFromName(string layerName, Transaction tr)
        {
            Database db = HostApplicationServices.WorkingDatabase;

            LayerTable tbl = (tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable);
            try
            {
                // The indexer throws for a name that is not in the table; the catch turns that
                // into ObjectId.Null.
                ObjectId id = tbl[layerName];
                return id;
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Unlike LayerIdFromName, a missing name lets the indexer's exception reach the caller.
        /// Null comes back only when the id returned is not valid.
        /// </summary>
        public static Color GetLayerColor(string layerName, Transaction tr)
        {
            Database db;
            db = HostApplicationServices.WorkingDatabase;

            LayerTable lt;
            lt = (tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable);

            ObjectId rec;
            rec = lt[layerName];

            if (rec.IsValid)
            {
                LayerTableRecord ltr = (tr.GetObject(rec, OpenMode.ForRead) as LayerTableRecord);
                return ltr.Color;
            }

            return null;
        }

        /// <summary>
        /// A null Color keeps the new record's default color. An existing name leaves the table
        /// untouched, but the transaction still commits.
        /// </summary>
        public static void CreateLayer(string layerName, Color Color, bool isLocked, bool isHidden, bool isFrozen)
        {
            Database db;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt;
                lt = (tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable);

                // If Add throws, for example for an invalid name, the transaction is disposed
                // without Commit and the change is rolled back. IsLayerNameValid can check the
                // name first.
                if (!lt.Has(layerName))
                {
                    using (LayerTableRecord ltr = new LayerTableRecord())
                    {
                        ltr.Name = layerName;
                        if (Color != null)
                            ltr.Color = Color;
                        ltr.IsLocked = isLocked;
                        ltr.IsHidden = isHidden;
                        ltr.IsFrozen = isFrozen;

                        // The table was opened for read, so it must be upgraded to write before
                        // Add.
                        lt.UpgradeOpen();
                        lt.Add(ltr);
                        // Registers the new record with the transaction; it must follow Add so
                        // that the record is already owned by the table.
                        tr.AddNewlyCreatedDBObject(ltr, true);
                    }
                }
                tr.Commit();
            }
        }

        public static void CreateLayer(string LayerName)
        {
            CreateLayer(LayerName, (Color)null, false, false, false);
        }

        /// <summary>
        /// The copy takes on/off, hidden, frozen, locked, plottable, color, linetype, lineweight,
        /// transparency and description from the source layer. The linetype id is reused as it
        /// stands, so both layers must share one database.
        /// </summary>
        public static void CreateLayerCopy(ObjectId origLayerId, string newLayerName)
        {
            Database db;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord originalTableRecord;
                originalTableRecord = (tr.GetObject(origLayerId, OpenMode.ForRead) as LayerTableRecord);

                LayerTable lt;
                lt = (tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable);
                // An existing target name leaves the table unchanged; no properties are
                // overwritten.
                if (!lt.Has(newLayerName))
                {
                    LayerTableRecord ltr = new LayerTableRecord();
                    ltr.Name = newLayerName;
                    ltr.IsOff = originalTableRecord.IsOff;
                    ltr.IsHidden = originalTableRecord.IsHidden;
                    ltr.IsFrozen = originalTableRecord.IsFrozen;
                    ltr.IsLocked = originalTableRecord.IsLocked;
                    ltr.IsPlottable = originalTableRecord.IsPlottable;
                    ltr.Color = originalTableRecord.Color;
                    ltr.LinetypeObjectId = originalTableRecord.LinetypeObjectId;
                    ltr.LineWeight = originalTableRecord.LineWeight;
                    try
                    {
                        // Reading the value into a local first means a getter that throws skips
                        // the assignment, so the new layer keeps its default transparency instead
                        // of aborting the copy.
                        Transparency t = originalTableRecord.Transparency;
                        ltr.Transparency = originalTableRecord.Transparency;
                    }
                    catch
                    {
                    }
                    ltr.Description = originalTableRecord.Description;


                    lt.UpgradeOpen();
                    lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Determines whether a name is valid for a layer.
        /// </summary>
        /// <param name="LayerName">The name to check.</param>
        /// <returns>True if the name is valid, otherwise false.</returns>
        public static bool IsLayerNameValid(string LayerName)
        {
            try
            {
                // The false argument disallows the vertical bar. Any exception from the check, for
                // whatever reason, is reported as an invalid name.
                SymbolUtilityServices.ValidateSymbolName(LayerName, false);
                return true;
            }
            catch
            {
                return false;
            }
        }   // end of IsLayerNameValid method


        /// <summary>
        /// Checks every entry of the ACADPREFIX search path. There is no early exit, so the last
        /// folder that holds the file wins. The result is empty when no folder holds it.
        /// </summary>
        public static string GetLocationFromSearchPath(string FileName)
        {
            string ret = "";
            string result = "";
            // Entries are separated by semicolons; an empty entry yields "\FileName", which is
            // checked relative to the current directory.
            string[] arr = Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("ACADPREFIX").ToString().Split(';');
            foreach (string s in arr)
            {
                result = s + "\\" + FileName;
                // File.Exists returns false rather than throwing on malformed paths, so one bad
                // entry does not stop the scan.
                if (System.IO.File.Exists(result))
                    ret = result;
            }

            return ret;
        }


        /// <summary>
        /// Maps each object's Name property, read by reflection, to its id. This works for any
        /// object type that has a string Name.
        /// </summary>
        public static Dictionary<string, ObjectId> GetNameDctFromCollection(ObjectIdCollection Collection)
        {
            Database db;
            db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Dictionary<string, ObjectId> lys = new Dictionary<string, ObjectId>();

            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId oid in Collection)
                    {
                        object lr = tr.GetObject(oid, OpenMode.ForRead);
                        // An object without a Name property gives a null PropertyInfo, so GetValue
                        // throws and the catch below returns an empty dictionary.
                        System.Reflection.PropertyInfo p = lr.GetType().GetProperty("Name");
                        string lyName = p.GetValue(lr) as string;
                        // A duplicate or null name makes Add throw, which also ends in the empty
                        // dictionary.
                        lys.Add(lyName, oid);
                    }
                    tr.Commit();
                }
            }
            catch (System.Exception)
            {
                // Partial results are discarded, so callers see either every entry or none.
                return new Dictionary<string, ObjectId>();
            }


            return lys;
        }

        /// <summary>
        /// Multi-line tooltips are translated line by line and rejoined with '\n'. "Line A\nLine B"
        /// becomes Translate("Line A") + "\n" + Translate("Line B"), so each line can match its own
        /// translation entry.
        /// </summary>
        private static void TranslateTooltip(RibbonItem item)
        {
            if (item.ToolTip != null)
            {
                string tip = item.ToolTip;
                string ret = string.Empty;

                if (tip.Contains("\n"))
                {
                    string[] strs = tip.Split('\n');
                    for (int i = 0; i < strs.Length; i++)
                        strs[i] = strs[i].Translate();
                    // Every line but the last gets its '\n' back, so the output has the same
                    // number of lines as the input, with no trailing newline added.
                    for (int i = 0; i < strs.Length - 1; i++)
                        ret += strs[i] + "\n";
                    ret += strs[strs.Length - 1];
                    item.ToolTip = ret;
                }
                else
                    item.ToolTip = item.ToolTip.ToString().Translate();
            }
        }

        /// <summary>
        /// Translates the Ribbon items and Menus
        /// </summary>
        /// <param name="ribbonTabId">Id of RibbonTab, usually containing the menu name or short name</param>
        /// <param name="menuGroupName">Full name of Menu e.g. "First Responder - Tool" for FirstResponder.cui or "MITERO SweptPath" for sweptpath.cui</param>
        public static void TranslateCUI(string ribbonTabId, string menuGroupName)
        {
            // English needs no translation, so the ribbon and menus are left untouched.
            if (TranslationManager.Instance.CurrentLanguage != SupportedLanguages.English)
            {
                try
                {
                    // The bool result is ignored, and every exception is swallowed, so a failed
                    // translation never interrupts the caller.
                    TranslateRibbonAndMenu(ribbonTabId, menuGroupName);
                }
                catch
                {
                    //ignored
                }

            }
        }
        
        /// <summary>
        /// Translates the titles, panels and items of every ribbon tab whose Id contains
        /// ribbonTabId, then the menus of the menu group named menuGroupName. Returns true only
        /// when at least one tab and one menu group matched.
        /// </summary>
        private static bool TranslateRibbonAndMenu(string? ribbonTabId, string? menuGroupName)
        {
            bool ribbonTranslated = false;
            bool menuTranslated = false;

            #region Ribbon

            RibbonControl ribbonControl = ComponentManager.Ribbon;
            if (ribbonControl != null)
            {
                // And get the context tab collection
                foreach (RibbonTab ribbonTab in ribbonControl.Tabs)
                {
                    if (ribbonTab != null && ribbonTab.Id != null)
                    {
                        string ribbonItem = ribbonTab.Id;
                        // Case-insensitive substring match, so more than one tab can match and
                        // each is translated.
                        if (ribbonItem.ToUpper().Contains(ribbonTabId.ToUpper()))
                        {
                            try
                            {
                                if (ribbonTab.Title != null) ribbonTab.Title = ribbonTab.Title.Translate();
                                // A matching tab with no panels returns false at once, and the
                                // menu group is then never translated.
                                if (ribbonTab.Panels.Count == 0) return false;
                                foreach (RibbonPanel p in ribbonTab.Panels)
                                {
                                    try
                                    {
                                        if (p.Source.Title != null) p.Source.Title = p.Source.Title.Translate();
                                    }
                                    catch
                                    {
                                    }

                                    foreach (var item in p.Source.Items)
                                    {

                                        // Items inside a row panel are translated here; the row
                                        // panel itself is then handled like any other item below.
                                        if (item is RibbonRowPanel)
                                        {
                                            RibbonRowPanel rowPanel = (RibbonRowPanel)item;
                                            foreach (var subItem in rowPanel.Items)
                                            {
                                                try
                                                {
                                                    if (subItem.Text != null) subItem.Text = subItem.Text.Translate();
                                                    if (subItem.ToolTip != null)
                                                        subItem.ToolTip = subItem.ToolTip.ToString().Translate();
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }

                                        // Each element has its own try block, so one failure skips
                                        // only that text and the rest of the panel is still
                                        // translated.
                                        try
                                        {
                                            if (item.Text != null) item.Text = item.Text.Translate();
                                            TranslateTooltip(item);
                                        }
                                        catch
                                        {
                                        }


                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Set even if the block above failed partway, so it means "a tab
                            // matched", not "every text was translated".
                            ribbonTranslated = true;
                        }
                    }
                }
            }
            #endregion

            #region MenuGroup

            // The COM application object is used late-bound, so member names like MenuGroups,
            // Menus, Label and SubMenu are resolved only at run time.
            dynamic acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            try
            {
                // Enumerate and report the names of all MenuGroups.

                foreach (dynamic menuGroup in acadApp.MenuGroups)
                {
                    string menuName = menuGroup.name;
                    // Unlike the ribbon tab Id, the group name must match in full, ignoring only
                    // case.
                    if (menuName.ToUpper() == menuGroupName.ToUpper())
                    {
                        foreach (var menu in menuGroup.Menus)
                        {
                            try
                            {
                                string val = menu.Name;
                                string translated = val.Translate();
                                // Names are written back only when the translation differs, which
                                // avoids needless COM writes.
                                if (val != translated)
                                {
                                    menu.Name = translated;
                                }
                            }
                            catch
                            {
                            }

                            foreach (var item in menu)
                            {
                                try
                                {
                                    string val = item.Label;
                                    string translated = val.Translate();
                                    if (val != translated)
                                    {
                                        item.Label = translated;
                                    }
                                }
                                catch
                                {
                                }

                                // Items of type 2 have their SubMenu walked one level deep. Nested
                                // submenus below that are not visited.
                                if (item.Type == 2)
                                {
                                    foreach (var submenu in item.SubMenu)
                                    {
                                        try
                                        {
                                            string val = submenu.Label;
                                            string translated = val.Translate();
                                            if (val != translated)
                                            {
                                                submenu.Label = translated;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                            }
                        }
                        // Set for the matching group even if some labels failed to translate.
                        menuTranslated = true;
                    }
                }
            }
            catch
            {
                // An exception outside the per-item try blocks, for example while enumerating menu
                // groups, reports failure even if the ribbon was translated.
                return false;
            }

            #endregion

            // Both parts must have found a match for the method to report success.
            return ribbonTranslated && menuTranslated;
        }

        /// <summary>
        /// Prints the name of the Ribbons and Menus to the console
        /// </summary>
        /// <returns></returns>
        public static bool ListRibbonsAndMenus()
        {
            bool ribbonTranslated = false;
            bool menuTranslated = false;

            #region Ribbon

            RibbonControl ribbonControl = ComponentManager.Ribbon;
            // Writes to the active document's command line. Each name is prefixed with "\n" so
            // that it appears on its own line.
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nRibbons:");
            if (ribbonControl != null)
            {
                // And get the context tab collection
                foreach (RibbonTab ribbonTab in ribbonControl.Tabs)
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + ribbonTab.Id);
                }
            }
            #endregion

            #region MenuGroup

            dynamic acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nMenus:");

            try
            {
                // Enumerate and report the names of all MenuGroups.

                foreach (dynamic menuGroup in acadApp.MenuGroups)
                {
                    // Group names are printed exactly as stored, which is the form TranslateCUI
                    // compares, ignoring case, against menuGroupName.
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + menuGroup.name);
                }

            }
            catch
            {
                // A COM failure during enumeration stops the listing after the names already
                // printed.
                return false;
            }


            #endregion

            return ribbonTranslated && menuTranslated;

        }




    }
}
