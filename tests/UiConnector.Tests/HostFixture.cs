/*
 * The plug-in started once, as the host starts it, for the tests of collection "Host": the per-user
 * settings folder (Environment.SpecialFolder.ApplicationData, which Mono takes from XDG_CONFIG_HOME)
 * is a fresh temporary directory, a new drawing is the active document, and
 * InitializationOfSweptPathModule.Initialize() has run, so the paths settings, the templates, the
 * property-palette entries and the reactor exist as after a real start. The bundle's files are
 * read beside UiConnector.dll (Mono has no Program Files folder). At the end Terminate() runs and
 * the directory is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using VelvoTix;
using Xunit;

namespace UiConnector.Tests
{
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }

    public sealed class HostFixture : IDisposable
    {
        public HostFixture()
        {
            SettingsRoot = Path.Combine(Path.GetTempPath(), "UiConnector.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SettingsRoot);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SettingsRoot);
            Document = Application.DocumentManager.Add();
            Module = new InitializationOfSweptPathModule();
            Module.Initialize();
            // The demo dialog is WPF and shows once a session: the tests begin where it was shown; demo mode itself stays on.
            MiteroStaticWindowsAndVaribles.IsDemoModeCalled = true;
        }

        /// <summary>The temporary ApplicationData folder; the plug-in's settings are in BrimeRix/SweptPath below it.</summary>
        public string SettingsRoot { get; }

        /// <summary>The drawing made active before the start.</summary>
        public Document Document { get; }

        public InitializationOfSweptPathModule Module { get; }

        /// <summary>
        /// Feeds these lines, one a prompt, to the Editor (format: stubs/AutoCAD/EditorInput.cs);
        /// lines queued by an earlier SendStringToExecute are dropped; after the last one every prompt gets Cancel.
        /// </summary>
        public static void Input(params string[] lines)
        {
            Editor.ClearQueuedInput();
            Editor.Input = new StringReader(string.Join("\n", lines) + "\n");
        }

        internal static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// A vehicle as the library dialog hands it to the command: from the library service's
        /// collection, loaded from the library folder.
        /// </summary>
        internal static MiteroVehicleMgd Vehicle(ELibraryUnits units, string name)
        {
            MiteroInitialize.Initialize();
            var libraries = MiteroGlobalVehicleLibraryCollection.LibraryCollection;
            for (int i = 0; i < libraries.vehicleLibrariesCount(); i++)
            {
                var library = libraries.vehicleLibraryAt(i);
                for (int j = 0; library.units() == units && j < library.vehiclesCount(); j++)
                {
                    if (library.vehicleAt(j).name() == name)
                    {
                        return library.vehicleAt(j);
                    }
                }
            }

            throw new InvalidOperationException("No " + name + " in the library.");
        }

        internal static ObjectId Add(Entity entity)
        {
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Doc.Database), OpenMode.ForWrite);
                var id = ms.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
                return id;
            }
        }

        /// <summary>A polyline through the points; a bulge per vertex (0 for a line).</summary>
        internal static Polyline Pline(double scale, params double[] xyb)
        {
            var polyline = new Polyline();
            for (int i = 0; i < xyb.Length / 3; i++)
            {
                polyline.AddVertexAt(i, new Point2d(xyb[3 * i] * scale, xyb[3 * i + 1] * scale), xyb[3 * i + 2], 0, 0);
            }

            return polyline;
        }

        /// <summary>Two lines joined by a half circle: the path of the guided drives.</summary>
        internal static Polyline UTurn(double scale = 1) => Pline(scale, 0, 0, 0, 30, 0, 1, 30, 30, 0, 0, 30, 0);

        internal static void Open<T>(ObjectId id, Action<T> use, OpenMode mode = OpenMode.ForRead) where T : DBObject
        {
            using (var tr = id.Database.TransactionManager.StartTransaction())
            {
                use((T)tr.GetObject(id, mode));
                tr.Commit();
            }
        }

        internal static void Edit<T>(ObjectId id, Action<T> edit) where T : DBObject => Open(id, edit, OpenMode.ForWrite);

        internal static R Read<R>(ObjectId id, Func<ZenvaNexEntityMgd, R> read)
        {
            R result = default(R);
            Open<ZenvaNexEntityMgd>(id, sp => result = read(sp));
            return result;
        }

        internal static List<ObjectId> ModelSpace()
        {
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Doc.Database), OpenMode.ForRead);
                var ids = ms.Cast<ObjectId>().ToList();
                tr.Commit();
                return ids;
            }
        }

        /// <summary>The swept paths in model space (those that pass the test, if one is given).</summary>
        internal static List<ObjectId> Analyses(Func<ZenvaNexEntityMgd, bool> which = null)
        {
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var ids = ModelSpace().Where(id => tr.GetObject(id, OpenMode.ForRead) is ZenvaNexEntityMgd sp && (which == null || which(sp))).ToList();
                tr.Commit();
                return ids;
            }
        }

        /// <summary>The analyses that follow the path.</summary>
        internal static List<ObjectId> AnalysesOf(ObjectId pathId) => Analyses(sp => sp.guidedPathId() == pathId);

        /// <summary>Runs the command's job: the pick (handle and picked point) and the offset come from the editor's input.</summary>
        internal static ObjectId Analyse(ESweptPathType type, MiteroVehicleMgd vehicle, ObjectId pathId, Point3d pick, double offset)
        {
            Input(pathId.Handle + " " + pick.X + "," + pick.Y, offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
            MiteroCommands.CreateSweptPathAnalysis(type, vehicle);
            return AnalysesOf(pathId).Single();
        }

        public void Dispose()
        {
            Module.Terminate();
            Editor.Input = new StringReader(string.Empty);
            try
            {
                Directory.Delete(SettingsRoot, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
