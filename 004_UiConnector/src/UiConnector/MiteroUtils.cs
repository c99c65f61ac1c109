/*
 * Static helpers for the add-in's commands. Editor prompts return an ObjectId, or ObjectId.Null, 0
 * or -1 when the user cancels. Database routines either start and commit a short transaction of
 * their own or work inside one the caller passes in. Lookups read symbol tables, model space and
 * pattern files and return plain lists of names or ids. Helpers that take a Transaction never
 * commit or dispose it, so the caller must keep it open while using the results. The selection
 * helpers read the active MDI document, so they need an open document and a command context in
 * which the editor can prompt.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using w32 = Microsoft.Win32;
using g = Autodesk.AutoCAD.GraphicsInterface;
using e = Autodesk.AutoCAD.EditorInput;
using a = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using io = System.IO;
using Autodesk.AutoCAD.Runtime;
using VelvoTix;
using System.Reflection;

namespace UiConnector
{
    public static partial class MiteroUtils
    {
        /// <summary>
        /// Determines if host platform is Civil3D
        /// </summary>
        /// <returns>True if host platform is Civil3D</returns>
        public static bool IsCivil3D()
        {
            // A nonzero status from the command-name lookup means the AeccToolSpace command is
            // registered, which counts as Civil 3D; when the command is not registered the lookup
            // gives 0 and the method returns false.
            return Autodesk.AutoCAD.Internal.Utils.IsCommandNameInUse("AeccToolSpace") != 0 ? true : false;
        }

        /// <summary>
        /// Adds entity to the Model Space of the database
        /// </summary>
        /// <param name="db">Drawing database</param>
        /// <param name="entity">Entity to add</param>
        /// <returns>Object id of the added entity to the Model Space. If the operation fails it returns ObjectId.Null</returns>
        public static ObjectId AddToModelSpace(Database db, Entity entity)
        {
            // ObjectId.Null is returned unchanged when either argument is null, and no transaction
            // is started.
            ObjectId entityId = ObjectId.Null;
            if (db == null || entity == null)
                return entityId;

            // The commit sits in finally, so it runs whether or not the overload throws; an
            // exception from the append still reaches the caller after the commit.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    entityId = AddToModelSpace(tr, db, entity);
                }
                finally
                {
                    tr.Commit();
                }
            }

            return entityId;
        }

        /// <summary>
        /// Determines whether target system is using metric format
        /// </summary>
        /// <returns>If true, target system is using metric format</returns>
        public static bool IsMetricWindowsSystem()
        {
            // geoIso stays unset until the registry lookup finds a region, and the check after the
            // try block uses that to fall back to the current culture.
            string geoIso = string.Empty;
            try
            {
                string geoKey = @"Control Panel\International\Geo";
                using (w32.RegistryKey key = w32.Registry.CurrentUser.OpenSubKey(geoKey))
                {
                    if (key != null)
                    {
                        int geoID;
                        // The Nation value holds the Windows geographic location id as a string;
                        // it is parsed to an int so it can be compared with RegionInfo.GeoId.
                        string sGeoID = (string)key.GetValue("Nation");
                        if (!string.IsNullOrEmpty(sGeoID) && int.TryParse(sGeoID, out geoID))
                        {
                            // A RegionInfo is built for every specific culture, so one region
                            // appears once per culture that uses it; the sequence is lazy and is
                            // rebuilt by each Count and Where below.
                            IEnumerable<System.Globalization.RegionInfo> ci = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures)
                        .Select(x => new System.Globalization.RegionInfo(x.Name));

                            if (ci != null &&  ci.Count() > 0)
                            {
                                var regions = ci?.Where(r => r.GeoId == geoID);
                                if (regions != null && regions.Count() > 0)
                                {
                                    // Among the regions that share the GeoId, one named US is
                                    // preferred; otherwise the first matching region is taken.
                                    var region = regions.FirstOrDefault(r => string.Equals(r.Name, "US", StringComparison.OrdinalIgnoreCase)) ?? regions.First();
                                    if (region != null)
                                    {
                                        geoIso = region.TwoLetterISORegionName;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Fallback when the registry key, the Nation value or the region match is missing, or
            // when any step threw and the empty catch swallowed the exception.
            if (string.IsNullOrEmpty(geoIso))
            {
                geoIso = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }

            // Only the US region counts as non-metric: a resolved "US" returns false, while "DE"
            // or "GB" returns true.
            if (string.Equals(geoIso, "US", StringComparison.OrdinalIgnoreCase))
                return false;

            return true;
        }

        /// <summary>
        /// Adds entity to the Model Space of the database using an open transaction
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="db">Drawing database</param>
        /// <param name="entity">Entity to add</param>
        /// <returns>Object id of the added entity to the Model Space. If the operation fails it returns ObjectId.Null</returns>
        public static ObjectId AddToModelSpace(Transaction tr, Database db, Entity entity)
        {
            // The objects are opened through db.TransactionManager, which works in its top
            // transaction, so tr should be that top transaction for the AddNewlyCreatedDBObject
            // call to match.
            BlockTable bt = (BlockTable)db.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead);

            BlockTableRecord btr = (BlockTableRecord)db.TransactionManager.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            // SetDatabaseDefaults runs before the append so the entity takes the drawing's current
            // layer, colour, linetype and similar settings instead of its constructed defaults.
            entity.SetDatabaseDefaults(db);

            ObjectId entityId = btr.AppendEntity(entity);
            // Registering the new entity with the transaction must follow AppendEntity; the entity
            // is then kept when the transaction commits and discarded when it aborts.
            tr.AddNewlyCreatedDBObject(entity, true);

            return entityId;
        }

        /// <summary>
        /// Select swept path entity in the drawing
        /// </summary>
        /// <returns>Returns swept path object id if sucessful, otherwise ObjectId.Null</returns>
        public static ObjectId SelectSweptPathEntity()
        {
            Document doc = a.DocumentManager.MdiActiveDocument;
            // Each prompt string starts with a newline so it appears on its own command-line row
            // and not after earlier output.
            e.PromptEntityOptions opt = new e.PromptEntityOptions($"{System.Environment.NewLine}{MiteroUiStrings.Instance().SweptPathEntitySelectionPrompt}");
            opt.SetRejectMessage($"{System.Environment.NewLine}{MiteroUiStrings.Instance().SweptPathEntitySelectionRejectPrompt}");
            // The true argument asks for an exact class match, so only ZenvaNexEntityMgd
            // itself is accepted and derived classes get the reject message.
            opt.AddAllowedClass(typeof(ZenvaNexEntityMgd), true);
            // With AllowNone false, Enter does not end the prompt; only a valid pick or a cancel
            // returns, and a cancel maps to ObjectId.Null.
            opt.AllowNone = false;

            e.PromptEntityResult res = doc.Editor.GetEntity(opt);
            return res.Status != e.PromptStatus.OK ? ObjectId.Null : res.ObjectId;
        }

        /// <summary>
        /// Select implied swept path entity in the drawing
        /// </summary>
        /// <returns>Returns swept path object id if sucessful, otherwise ObjectId.Null</returns>
        public static ObjectId SelectImpliedSweptPathEntity()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // SelectImplied reads the pickfirst set. When nothing was preselected the status is
            // not OK, and the user is prompted interactively.
            PromptSelectionResult sel = doc.Editor.SelectImplied();
            ObjectId entityId = ObjectId.Null;
            if (sel.Status != PromptStatus.OK)
            {
                entityId = SelectSweptPathEntity();
            }
            else
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The first swept path in the preselection wins; if the preselection holds
                        // none, the result stays ObjectId.Null and no prompt follows.
                        foreach (SelectedObject o in sel.Value)
                        {
                            if (o == null)
                                continue;

                            DBObject obj = tr.GetObject(o.ObjectId, OpenMode.ForRead);
                            ZenvaNexEntityMgd spath = obj as ZenvaNexEntityMgd;
                            if (spath != null)
                            {
                                entityId = o.ObjectId;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Objects are opened only for reading here, so the commit just closes the
                        // transaction.
                        tr.Commit();
                    }
                }
            }

            return entityId;
        }

        /// <summary>
        /// Selection process to store swept path ids and points used to insert the swept path in the drawing
        /// </summary>
        /// <param name="pickedPoint">Tracking point to insert swept path</param>
        /// <returns>Path curve used for tracking the swept path</returns>
        public static ObjectId SelectPathEntity(out Point3d pickedPoint)
        {
            // The out parameter is assigned first because every return path needs it; a cancelled
            // prompt leaves it at the origin.
            pickedPoint = Point3d.Origin;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            e.PromptEntityOptions opt = new e.PromptEntityOptions($"{System.Environment.NewLine}{MiteroUiStrings.Instance().SweptPathPathSelectionPrompt}");
            opt.SetRejectMessage($"{System.Environment.NewLine}{MiteroUiStrings.Instance().SweptPathPathSelectionRejectPrompt}");
            // The false argument allows any class derived from Curve, such as lines, arcs,
            // polylines and splines.
            opt.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Curve), false);
            opt.AllowNone = false;

            e.PromptEntityResult res = doc.Editor.GetEntity(opt);
            if (res.Status != e.PromptStatus.OK)
                return ObjectId.Null;

            // The picked point is the cursor location of the pick, which callers use as the
            // tracking point along the chosen curve.
            pickedPoint = res.PickedPoint;
            return res.ObjectId;
        }

        /// <summary>
        /// Selection process to store offset for the swept path during the insertion process
        /// </summary>
        /// <returns>Offset value. Returns 0 if the operation goes wrong</returns>
        public static double SelectEntityOffset()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The distance can be typed or shown with two picked points.
            e.PromptDistanceOptions opt = new e.PromptDistanceOptions($"{System.Environment.NewLine}{MiteroUiStrings.Instance().SweptPathPathOffsetSelectionPrompt}");
            opt.DefaultValue = 0;
            opt.UseDefaultValue = true;
            // Enter accepts the default of 0, and a cancel also returns 0, so callers get the same
            // value for a cancel and for a zero offset.
            opt.AllowNone = true;

            e.PromptDoubleResult res = doc.Editor.GetDistance(opt);
            return res.Status != e.PromptStatus.OK ? 0 : res.Value;
        }

        /// <summary>
        /// Checks if a givem swept path entity runs a simulation algorithm
        /// </summary>
        /// <param name="spEntityId">Object id of the swept path entity</param>
        /// <returns>If true, this swept path entity runs a simulation algorithm</returns>
        public static bool IsSimulation(ObjectId spEntityId)
        {
            // An invalid or erased id returns false without starting a transaction.
            if (!spEntityId.IsValid || spEntityId.IsErased)
                return false;

            using (Transaction tr = spEntityId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd swPath = tr.GetObject(spEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // Only the first generator is checked; an entity with no generators, or an
                    // object of another type, counts as not a simulation.
                    if (swPath == null || swPath.generatorsCount() == 0)
                        return false;

                    return swPath.generatorInfo(0).IsSimulation;
                }
                finally
                {
                    // The commit in finally also runs on the early returns inside the try block.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Builds a view that frames the X/Y rectangle from min to max and ignores Z. For example,
        /// min (0,0) and max (10,4) give centre (5,2), height 4 and width 10. min must be the
        /// lower-left corner, or the height and width become negative.
        /// </summary>
        public static void ZoomWindow(e.Editor ed,
                                      Point3d min,
                                      Point3d max)
        {
            Point2d ll2d = new Point2d(min.X, min.Y);
            Point2d ur2d = new Point2d(max.X, max.Y);

            ViewTableRecord view = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();
            // The centre is the lower-left corner plus half the diagonal vector.
            view.CenterPoint = ll2d + ((ur2d - ll2d) / 2.0);
            view.Height = ur2d.Y - ll2d.Y;
            view.Width = ur2d.X - ll2d.X;
            ed.SetCurrentView(view);
        }

        /// <summary>
        /// Matches on database reference identity; a database that is not open as a document in the
        /// editor, such as a side database, gives null.
        /// </summary>
        public static Document DocFromDb(Database database)
        {
            foreach (Document doc in a.DocumentManager)
            {
                if (doc.Database == database)
                {
                    return doc;
                }
            }

            return null;
        }

        /// <summary>
        /// Insert an external drawing in the current drawing
        /// </summary>
        /// <param name="database">Main drawing</param>
        /// <param name="blockName">Block name for the insertion</param>
        /// <param name="blockPath">Full path to external drawing</param>
        /// <returns>Object id of the inserted block</returns>
        public static ObjectId InsertBlock(Database database, string blockName, string blockPath)
        {
            ObjectId entityId = ObjectId.Null;
            // Creates an empty side database with no default drawing contents and no document; the
            // using block disposes it after the copy into the target drawing.
            using (Database blockDb = new Database(false, true))
            {
                try
                {
                    // The ".dwg" extension is appended here, so blockPath must be given without
                    // it; the file is opened read-only and shared, with an empty password.
                    blockDb.ReadDwgFile(blockPath + ".dwg", FileOpenMode.OpenForReadAndAllShare, true, "");
                    // Insert copies the whole side drawing into the target as a block definition
                    // named blockName and returns that definition's id, not a block reference; any
                    // failure is swallowed and ObjectId.Null is returned.
                    entityId = database.Insert(blockName, blockDb, true);
                }
                catch { }
            }

            return entityId;
        }

        /// <summary>
        /// Sorts model-space swept paths into vertical and horizontal lists by their first
        /// generator. Each tuple holds the id, name, visibility, clash flag and enabled-operation
        /// flag. Entries are appended, and the lists are not cleared first. The return value is the
        /// number added across both lists.
        /// </summary>
        public static int GetSweptPathEntities(Transaction tr,
                                               Database database,
                                               List<Tuple<ObjectId, string, bool, bool, bool>> horizontalIds,
                                               List<Tuple<ObjectId, string, bool, bool, bool>> verticalIds)
        {
            int count = 0;
            // Model space is found through SymbolUtilityServices, so the block table is not
            // opened.
            var ent = tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(database), OpenMode.ForRead) as BlockTableRecord;
            foreach (ObjectId id in ent)
            {
                if (id.IsValid && !id.IsErased)
                {
                    // ObjectId.GetObject opens through the database's top transaction, so tr
                    // should be that transaction.
                    Entity mEnt = id.GetObject(OpenMode.ForRead) as Entity;
                    // An exact type comparison, so subclasses of the swept path entity are not
                    // collected.
                    if (mEnt != null && mEnt.GetType() == typeof(ZenvaNexEntityMgd))
                    {
                        ZenvaNexEntityMgd swp = mEnt as ZenvaNexEntityMgd;
                        // Swept paths with no generators are neither listed nor counted.
                        if (swp.generatorsCount() > 0)
                        {
                            if (swp.generatorInfo(0).IsVertical)
                            {
                                verticalIds.Add(new Tuple<ObjectId, string, bool, bool, bool>(id, swp.name(), swp.Visible, swp.clashesEnabled(), swp.hasEnabledOperation()));
                            }
                            else
                            {
                                horizontalIds.Add(new Tuple<ObjectId, string, bool, bool, bool>(id, swp.name(), swp.Visible, swp.clashesEnabled(), swp.hasEnabledOperation()));
                            }

                            ++count;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Collects the ids of model-space graph entities whose owning swept path is spEntityId.
        /// The out list is always created, so it is empty, not null, on an early return.
        /// </summary>
        public static int GetSweptPathEntityGraphs(Transaction tr,
                                                   ObjectId spEntityId,
                                                   out List<ObjectId> graphsIds)
        {
            graphsIds = new List<ObjectId>();

            if (tr == null || !spEntityId.IsValid || spEntityId.IsErased)
                return 0;

            int count = 0;
            // Exceptions are swallowed; the count and the list then reflect only the graphs found
            // before the failure, and the two always agree.
            try
            {
                var ent = tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(spEntityId.Database), OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in ent)
                {
                    if (id.IsValid && !id.IsErased)
                    {
                        Entity mEnt = id.GetObject(OpenMode.ForRead) as Entity;
                        if (mEnt != null && mEnt.GetType() == typeof(ZenvaNexGraphMgd))
                        {
                            ZenvaNexGraphMgd graph = mEnt as ZenvaNexGraphMgd;
                            if (graph.sweptPathId() == spEntityId)
                            {
                                graphsIds.Add(graph.Id);
                                ++count;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return count;
        }

        /// <summary>
        /// Extracts points from a given curve
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="curveId">ObjectId of the curve</param>
        /// <param name="arcMidOrdDist">Maximum distance between arcs and points to use</param>
        /// <returns>List of 3D points</returns>
        public static List<Point3d> ExtractPointsFromCurve(Autodesk.AutoCAD.DatabaseServices.Transaction tr, ObjectId curveId, double arcMidOrdDist)
        {
            // The cast gives null when the object is not a Curve, and that null is passed
            // unchanged to the overload that takes a Curve.
            DBObject dbObj = tr.GetObject(curveId, OpenMode.ForRead);
            Autodesk.AutoCAD.DatabaseServices.Curve crv = dbObj as Autodesk.AutoCAD.DatabaseServices.Curve;
            return ExtractPointsFromCurve(tr, crv, arcMidOrdDist);
        }

        /// <summary>
        /// Converts a COM object Id to .NET Database object Id
        /// </summary>
        /// <param name="comObject">COM object id</param>
        /// <param name="db">Reference to drawing database</param>
        /// <returns>Object id from reference</returns>
        public static ObjectId ComObjectToNetObjectId(object comObject, Database db)
        {
            if (db == null || comObject == null)
                return ObjectId.Null;

            // The COM object is late-bound so its Handle property can be read without a type
            // library reference.
            dynamic oc = comObject;
            // A COM handle is a hexadecimal string, so for example "2A" is parsed in base 16 to
            // 42.
            Autodesk.AutoCAD.DatabaseServices.Handle nHandle = new Autodesk.AutoCAD.DatabaseServices.Handle(Convert.ToInt64(oc.Handle, 16));
            // A handle that does not exist in db gives ObjectId.Null.
            if (db.TryGetObjectId(nHandle, out ObjectId o))
                return o;

            return ObjectId.Null;
        }

        /// <summary>
        /// Searches and loads hatch patterns from drawing template
        /// </summary>
        /// <param name="db">Drawing database</param>
        /// <param name="patterns">Loaded hatch patterns</param>
        /// <returns>True if operation was successful</returns>
        public static bool HatchPatterns(Database db, out List<string> patterns)
        {
            string acadPatFile = "acad.pat";

            string acadIsoPatFile = "acadiso.pat";
            patterns = new List<string>();

            // acad.pat is searched for first on the support paths, and acadiso.pat only when that
            // search returns an empty path.
            string acadpFilename = HostApplicationServices.Current.FindFile(acadPatFile, db, FindFileHint.PatternFile);
            if (acadpFilename.Length == 0)
            {
                acadpFilename = HostApplicationServices.Current.FindFile(acadIsoPatFile, db, FindFileHint.PatternFile);
            }

            if (acadpFilename.Length == 0)
            {
                return false;
            }

            using (io.StreamReader sr1 = io.File.OpenText(acadpFilename))
            {
                char[] charsToTrim = { '\r', '\n' };

                string text = sr1.ReadToEnd();
                // Splitting on both CR and LF with empty entries removed keeps CRLF line endings
                // from producing blank lines.
                string[] lines = text.Split(charsToTrim, StringSplitOptions.RemoveEmptyEntries);

                foreach (string line in lines)
                {
                    // A pattern header is a line starting with '*', followed by the name and an
                    // optional comma and description, so "*ANSI31, ANSI Iron" yields "ANSI31";
                    // the other lines hold pattern definitions and are skipped.
                    if (line[0] == '*')
                    {
                        int comma = line.IndexOf(',');
                        string name = comma < 0 ? line.Substring(1) : line.Substring(1, comma - 1);
                        patterns.Add(name);
                    }
                }
            }

            // False when the file was found but held no pattern headers.
            return patterns.Count > 0;
        }

        /// <summary>
        /// Retrieves loaded linetypes from drawing
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="db">Drawing database</param>
        /// <param name="linetypes">Loaded linetypes</param>
        /// <returns>True if operation was successful</returns>
        public static bool Linetypes(Transaction tr, Database db, out List<string> linetypes)
        {
            linetypes = new List<string>();

            // Every record in the linetype table is listed, so fixed entries such as ByBlock,
            // ByLayer and Continuous appear next to the loaded linetypes.
            LinetypeTable lt = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
            if (lt == null)
                return false;

            foreach (ObjectId o in lt)
            {
                LinetypeTableRecord ltr = tr.GetObject(o, OpenMode.ForRead) as LinetypeTableRecord;
                if (ltr == null)
                    continue;

                linetypes.Add(ltr.Name);
            }

            return linetypes.Count > 0;
        }

        /// <summary>
        /// Opens the standard dialog box to select a color in true color format
        /// </summary>
        /// <returns>Color in true color format. Returns -1 if the operation goes wrong</returns>
        public static int SelectColorFromAcadWindow()
        {
            // ColorDialog here is the AutoCAD colour dialog from Autodesk.AutoCAD.Windows; a
            // cancel returns -1.
            ColorDialog dlg = new ColorDialog();
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return -1;

            // An index colour is converted to its RGB equivalent through the ACI lookup table, so
            // callers also get an RGB-based value for index picks.
            if (dlg.Color.IsByAci)
            {
                return EntityColor.LookUpRgb(Convert.ToByte(dlg.Color.ColorIndex));
            }

            return dlg.Color.EntityColor.TrueColor;
        }

        /// <summary>
        /// Wraps an int of the form SelectColorFromAcadWindow returns back into an AutoCAD Color.
        /// </summary>
        public static Color ColorFromTrueColor(int trueColor)
        {
            return Color.FromEntityColor(new EntityColor(trueColor));
        }

        /// <summary>
        /// Add backslash to a windows path if it doesn't have it
        /// </summary>
        /// <param name="path">Path to check</param>
        /// <returns>Modified `path` with backslash</returns>
        /// <exception cref="ArgumentNullException"> Thrown when `path` is null or empty</exception>
        public static string PathAddBackslash(string path)
        {
            // Based on Path.EndsInDirectorySeparator() from .NET 8
            bool PathEndsWithDirectorySeparator()
            {
                // The local functions capture path, so they see the trimmed value assigned below;
                // the trim must run before they are called.
                if (path.Length == 0)
                    return false;

                char lastChar = path[path.Length - 1];
                return lastChar == System.IO.Path.DirectorySeparatorChar || lastChar == System.IO.Path.AltDirectorySeparatorChar;
            }

            // Based on PathInternal.GetServerAndShareSeparator() from .NET 8
            char GetDirectorySeparatorUsedInPath()
            {
                // Any forward slash in the path picks '/' as the separator, so "C:/data" becomes
                // "C:/data/" while "C:\data" becomes "C:\data\".
                if (path.Contains(System.IO.Path.AltDirectorySeparatorChar))
                    return System.IO.Path.AltDirectorySeparatorChar;

                return System.IO.Path.DirectorySeparatorChar;
            }

            // Only null or empty input throws. A whitespace-only path passes this check, is
            // trimmed to an empty string and comes back as just the separator.
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));

            // Only trailing whitespace is removed; leading whitespace is kept.
            path = path.TrimEnd();
            if (PathEndsWithDirectorySeparator())
                return path;

            char separator = GetDirectorySeparatorUsedInPath();
            return $"{path}{separator}";
        }

        /// <summary>
        /// Gets the double value from a given string
        /// </summary>
        /// <param name="value">Given string</param>
        /// <param name="defaultValue">Default value if the conversion fails</param>
        /// <returns>Parsed value. If the operation goes wrongs it returns `defaultValue`</returns>
        public static double GetDouble(string value, double defaultValue)
        {
            // The parse does not depend on the culture: '.' is the decimal separator and there is
            // no group separator, so "3.75" gives 3.75 on any system.
            var numFormatter = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = ".", NumberGroupSeparator = string.Empty };

            // NumberStyles.Number allows surrounding whitespace and a leading sign, so " -2.25 "
            // gives -2.25; text such as "abc" yields defaultValue.
            if (!double.TryParse(value, System.Globalization.NumberStyles.Number, numFormatter, out double dblResult))
                dblResult = defaultValue;

            return dblResult;
        }

        /// <summary>
        /// Returns the ObjectId of a linetype table record from a given name
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="db">Drawing database</param>
        /// <param name="ltName">Name of the linetype</param>
        /// <returns>ObjectId of the linetype table record. If the operation fails it returns the ObjectId of the current linetype of the drawing</returns>
        public static ObjectId LinetypeNameToId(Transaction tr, Database db, string ltName)
        {
            // The drawing's current linetype (Celtype) is the fallback for an empty name and for
            // every failed lookup below.
            if (db == null || string.IsNullOrEmpty(ltName))
                return db.Celtype;

            LinetypeTable lt = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
            if (lt == null)
                return db.Celtype;

            // A missing or invalid entry triggers an attempt to load the linetype by name from
            // acad.lin; load errors are swallowed, and the table is checked again.
            if (!lt.Has(ltName) || !lt[ltName].IsValid)
            {
                try
                {
                    db.LoadLineTypeFile(ltName, "acad.lin");
                }
                catch { }

                // If the linetype is still missing after the load attempt, the current linetype is
                // returned.
                if (!lt.Has(ltName) || !lt[ltName].IsValid)
                    return db.Celtype;
            }

            return lt[ltName];
        }

        /// <summary>
        /// Copies the properties of the source object to the destination object
        /// </summary>
        /// <param name="source">Source object</param>
        /// <param name="destination">Destination object</param>
        /// <exception cref="System.Exception">Thrown when the source or the destination objects are null</exception>
        public static void CopyProperties(this Object source, object destination)
        {
            // A null on either side throws a plain System.Exception, not ArgumentNullException.
            if (source == null || destination == null)
            {
                throw new System.Exception("Source or/and Destination Objects are null");
            }

            // Iterate the Properties of the source instance and
            // populate them from their desination counterparts  
            Type typeDest = destination.GetType();
            // Pairs each public property of the source with the destination property of the same
            // name. A pair is kept only when the source can be read and the target has a
            // non-private, non-static setter whose type accepts the source type. Properties
            // missing on the destination are skipped silently.
            var srcProps = source.GetType().GetProperties()
            .Select(srcProp => new
            {
                srcProp,
                targetProperty = typeDest.GetProperty(srcProp.Name),
            })
            .Where(x => x.srcProp.CanRead // Check source property can be read
                        && x.targetProperty != null //  Check if target has this property
                        && (x.targetProperty.GetSetMethod(true) != null && !x.targetProperty.GetSetMethod(true).IsPrivate) // check it has a non-private setter
                        && (x.targetProperty.GetSetMethod(true).Attributes & MethodAttributes.Static) == 0 // Checks its not a static
                        && x.targetProperty.PropertyType.IsAssignableFrom(x.srcProp.PropertyType)) // Make sure source can be assigned into target 
            .Select(x => new
            {
                sourceProperty = x.srcProp,
                targetProperty = x.targetProperty
            });

            foreach (var props in srcProps)
            {
                // The value is assigned as is, so reference-type property values end up shared
                // between source and destination and are not cloned.
                props.targetProperty.SetValue(destination, props.sourceProperty.GetValue(source, null), null);
            }
        }

        /// <summary>
        /// Searches the drawing for existing layers
        /// </summary>
        /// <param name="tr">Database transaction</param>
        /// <param name="db">Drawing database</param>
        /// <param name="layers">Layers found</param>
        /// <returns>True if the operation was successful</returns>
        public static bool Layers(Transaction tr, Database db, out List<string> layers)
        {
            layers = new List<string>();

            // Same shape as Linetypes: every record name in the layer table, with false only when
            // the table cannot be opened or is empty.
            LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
            if (lt == null)
                return false;

            foreach (ObjectId o in lt)
            {
                LayerTableRecord ltr = tr.GetObject(o, OpenMode.ForRead) as LayerTableRecord;
                if (ltr == null)
                    continue;

                layers.Add(ltr.Name);
            }

            return layers.Count > 0;
        }

        /// <summary>
        /// A HashSet removes duplicate layer names, so ten entities on two layers give two names in
        /// no set order; ids that are not entities are skipped.
        /// </summary>
        public static bool LayersFromEntities(Transaction tr, List<ObjectId> entitiesIds, out List<string> layers)
        {
            HashSet<string> tmpLayers = new HashSet<string>();
            foreach (ObjectId entityId in entitiesIds)
            {
                Entity ent = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
                if (ent == null)
                    continue;

                tmpLayers.Add(ent.Layer);
            }

            layers = tmpLayers.ToList();

            return layers.Count > 0;
        }

        public static bool SelectMultipleCurves(Document doc, out List<ObjectId> entitiesIds)
        {
            PromptSelectionOptions opts = new PromptSelectionOptions();
            // With SingleOnly false the user keeps adding objects until Enter ends the selection.
            opts.SingleOnly = false;
            opts.MessageForAdding = $"{Environment.NewLine}{MiteroUiStrings.Instance().SweptPathSelectClashes}";
            PromptSelectionResult selRes = doc.Editor.GetSelection(opts);

            entitiesIds = new List<ObjectId>();
            if (selRes.Status == PromptStatus.OK)
            {
                using (Transaction tr = doc?.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (SelectedObject otemp in selRes.Value)
                        {
                            // The filter tests the runtime class behind each id without opening
                            // the object; anything not derived from Curve is dropped silently.
                            if (otemp.ObjectId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.Curve))))
                            {
                                entitiesIds.Add(otemp.ObjectId);
                            }
                        }
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }

            // False when the selection was cancelled or when none of the selected objects is a
            // curve.
            return entitiesIds.Count > 0;
        }
    }
}
