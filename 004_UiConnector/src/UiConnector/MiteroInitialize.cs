/*
 * Sets up, on first use, what the commands and dialogs share: the default template and its units,
 * the global vehicle library collection and the library service built on it, the settings
 * service, and the clash-marker blocks of a drawing. Terminate releases them when the plug-in is
 * unloaded.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mitero.SweptPathUI;
using UiConnector.NorbeLio;
using VelvoTix;

namespace UiConnector
{
    public static class MiteroInitialize
    {
        /// <summary>
        /// Radius of the clash marker circle in library units: metres for the metric block, feet
        /// for the imperial one.
        /// </summary>
        private const double ClashMarkerRadiusMetric = 0.5;
        private const double ClashMarkerRadiusImperial = 1.5;

        /// <summary>
        /// Runs before a dialog or command uses the shared services: the settings service, the
        /// default units and the vehicle library.
        /// </summary>
        public static void Initialize()
        {
            InitializeDefaultUnits();
            InitializeLibrary(true);
        }

        /// <summary>
        /// Without a stored default template, the template of the system's units becomes the
        /// default, and with it the units that libraries and vehicles are chosen by.
        /// </summary>
        public static void InitializeDefaultUnits()
        {
            if (SweptPathUIGlobals.SweptSettingsService == null)
            {
                InitializeSettingsService();
            }

            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates?.currentTemplate();
        }

        /// <summary>
        /// Reads the vehicle libraries of the library folder into the global collection, unless
        /// it is already loaded, and builds the library service on it. Returns false when no
        /// library could be read; with showMessages the reason goes to the command line.
        /// </summary>
        public static bool InitializeLibrary(bool showMessages)
        {
            if (MiteroGlobalVehicleLibraryCollection.LibraryCollection != null)
            {
                if (SweptPathUIGlobals.LibService == null)
                {
                    SweptPathUIGlobals.LibService = new MiteroUiLibraryService(MiteroGlobalVehicleLibraryCollection.FolderPath);
                }

                return true;
            }

            string directory = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings?.Settings.LibraryDirectory;
            if (string.IsNullOrEmpty(directory))
            {
                directory = MiteroStaticWindowsAndVaribles.ZenvaNexLibraryDirectory();
            }

            bool loaded = false;
            try
            {
                loaded = Directory.Exists(directory) && MiteroGlobalVehicleLibraryCollection.init(directory);
            }
            catch (System.Exception)
            {
                loaded = false;
            }

            if (!loaded)
            {
                MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
                if (showMessages)
                {
                    Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                        Environment.NewLine + MiteroUiStrings.Instance().WarningWrongLibraryFolder + " " + directory);
                }

                return false;
            }

            SweptPathUIGlobals.LibService = new MiteroUiLibraryService(directory);
            return true;
        }

        /// <summary>
        /// A new settings service, loaded from the global paths settings and templates, for the
        /// dialogs.
        /// </summary>
        public static void InitializeSettingsService()
        {
            MiteroUiSweptSettingsService service = new MiteroUiSweptSettingsService();
            SweptPathUIGlobals.SweptSettingsService = service;
            SweptPathUIGlobals.SweptSettings = service.Load();
        }

        /// <summary>
        /// The marker blocks that clash detection inserts at each hit, metric first and imperial
        /// second, taken from the active drawing's block table and created there when missing.
        /// </summary>
        public static Tuple<ObjectId, ObjectId> InitializeClashDetection(Transaction tr)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            ObjectId metric = ClashMarkerBlock(tr, db, MiteroStaticWindowsAndVaribles.MiteroSpClashMarkerMetric, ClashMarkerRadiusMetric);
            ObjectId imperial = ClashMarkerBlock(tr, db, MiteroStaticWindowsAndVaribles.MiteroSpClashMarkerImperial, ClashMarkerRadiusImperial);
            return new Tuple<ObjectId, ObjectId>(metric, imperial);
        }

        /// <summary>
        /// Releases what Initialize set up.
        /// </summary>
        public static void Terminate()
        {
            SweptPathUIGlobals.LibService = null;
            SweptPathUIGlobals.SweptSettingsService = null;
            SweptPathUIGlobals.SweptSettings = null;
            MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
        }

        /// <summary>
        /// A circle with a cross through its centre, at the block's origin.
        /// </summary>
        private static ObjectId ClashMarkerBlock(Transaction tr, Database db, string name, double radius)
        {
            BlockTable blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            if (blockTable.Has(name))
            {
                return blockTable[name];
            }

            BlockTableRecord marker = new BlockTableRecord { Name = name };
            blockTable.UpgradeOpen();
            ObjectId markerId = blockTable.Add(marker);
            tr.AddNewlyCreatedDBObject(marker, true);

            Entity[] entities =
            {
                new Circle(Point3d.Origin, Vector3d.ZAxis, radius),
                new Line(new Point3d(-radius, 0, 0), new Point3d(radius, 0, 0)),
                new Line(new Point3d(0, -radius, 0), new Point3d(0, radius, 0)),
            };
            foreach (Entity entity in entities)
            {
                marker.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
            }

            return markerId;
        }
    }
}
