/*
 * MITERO_SPDrive / MITERO_SPContinueDrive, MITERO_SPAnimation and MITERO_SPConflicts behind their
 * WPF dialogs: the drive loop the simulation controller runs once its dialog is open, and the
 * animation and clash contexts called as the dialogs' view models call them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using VelvoTix;
using Xunit;
using static UiConnector.Tests.HostFixture;

namespace UiConnector.Tests
{
    /// <summary>
    /// In the Host collection, so these tests never run alongside the others that share the one
    /// document and the static simulation context.
    /// </summary>
    [Collection("Host")]
    public class DriveAnimationClashTests
    {
        /// <summary>
        /// The drive as the simulation controller runs it after its dialog has opened: a new path from
        /// the library's default vehicle standing at the origin (kbEntityId null), or the given path
        /// continued.
        /// </summary>
        private static ObjectId Drive(ObjectId kbEntityId, params string[] lines)
        {
            // Finds the library and unit indices of the default vehicle in the global collection;
            // the test fails if there is none.
            Assert.True(MiteroUiUtils.FindDefaultVehicle(out int lib, out int unit));
            var vehicle = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(lib).vehicleAt(unit);
            var libService = new MiteroUiLibraryService(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory);
            // The combination is looked up by the vehicle's combination unit id, through a library
            // service over the configured library directory.
            var combination = libService.GetCombination(libService.GetVehicle(vehicle.id()).CombinationUnitId);
            // Stored in the shared static field; the check after the drive expects the drive to
            // have set it back to null.
            MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combination, MiteroGlobalVehicleLibraryCollection.LibraryCollection, 10)
            {
                LibService = libService, MiteroVehicleMgd = vehicle, WorkingDocument = Doc
            };
            // Lets a test subscribe to the context's events before the drive starts, as the dialog
            // would.
            Opened?.Invoke(MiteroStaticWindowsAndVaribles.SimulationContext);
            var controller = new SimulationWpfDialogController();
            // ObjectId.Null is not valid, so only a new drive gets a starting dynamic vehicle; a
            // continued one starts from the given analysis.
            if (!kbEntityId.IsValid)
                controller.BeginDynamicVehicle = new MiteroDynamicVehicleMgd(vehicle);
            // The drive's prompts read the scripted answers in order; each script here ends with
            // an empty answer.
            HostFixture.Input(lines);
            controller.DriveSimulation(kbEntityId);
            Assert.Null(MiteroStaticWindowsAndVaribles.SimulationContext);
            // The most recent analysis, which for a new drive is the one it created.
            return Analyses().Last();
        }

        /// <summary>Called with each drive's assistant context, as its dialog would subscribe.</summary>
        private static Action<MiteroUiSimulationAssistantContext> Opened;

        /// <summary>
        /// The front wheelbase position at one step of one generator.
        /// </summary>
        private static Point3d Front(ZenvaNexEntityMgd sp, uint generator, uint step) => sp.dynamicVehicleAt(generator, step).frontWheelbasePosition();

        /// <summary>
        /// The last step of the last generator, where a drive made of several generators ends.
        /// </summary>
        private static Point3d LastFront(ZenvaNexEntityMgd sp) => Front(sp, sp.generatorsCount() - 1, sp.dynamicStepsCount(sp.generatorsCount() - 1) - 1);

        [Fact]
        public void AssistantReportsTheNewTurnSpeedAndLocksBeforeTheDrive()
        {
            // A null combination is enough for the turn speed and lock calls checked here.
            var context = new MiteroUiSimulationAssistantContext(null, MiteroGlobalVehicleLibraryCollection.LibraryCollection, 10);
            double shown = 0;
            context.ReadTurnSpeedChanged += (s, e) => shown = e.NewValue;

            context.UpdateTurnSpeed(25);
            context.LockMinimumState(true);

            Assert.Equal(25, shown);
            Assert.True(context.IsMinimalLock);
        }

        [Fact]
        public void DriveOfTwoDragsAndAnUndo()
        {
            // Two points are picked, each after a ~ line; Undo takes back the second, leaving one
            // generator from the origin to about (20,5).
            var id = Drive(ObjectId.Null, "~10,2", "20,5", "~30,10", "40,20", "Undo", "");

            Assert.Equal(1u, Read(id, sp => sp.generatorsCount()));
            Assert.Equal(new Point3d(0, 0, 0), Read(id, sp => Front(sp, 0, 0)));
            Assert.True(Read(id, LastFront).DistanceTo(new Point3d(20, 5, 0)) < 0.1);
        }

        [Fact]
        public void SpiralDriveAtTheTemplatesSpeedMovesForwardsToTheCursor()
        {
            var template = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate().Settings;
            var paths = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings;
            double speed = template.VehicleSpeed;
            bool turnOnStop = paths.TurnWheelsOnStopForward;
            // Template speed 15 and no wheel turning on a forward stop for this test; both shared
            // settings are restored in finally.
            template.VehicleSpeed = 15;
            paths.TurnWheelsOnStopForward = false;
            try
            {
                var id = Drive(ObjectId.Null, "~20,-5", "60,-20", "");

                Open<ZenvaNexEntityMgd>(id, sp =>
                {
                    Assert.True(sp.generatorInfo(0).HasSpirals);
                    // 15 km/h stored as 15 / 3.6 ≈ 4.1667 m/s.
                    Assert.Equal(15 / 3.6, sp.generatorInfo(0).Speed, 9);
                    for (uint step = 1; step < sp.dynamicStepsCount(0); step++)
                    {
                        var from = sp.dynamicVehicleAt(0, step - 1);
                        var to = sp.dynamicVehicleAt(0, step);
                        // Between steps the rear position moves along the vehicle's rear-to-front
                        // direction, so every step drives forwards.
                        Assert.True((to.rearWheelbasePosition() - from.rearWheelbasePosition()).DotProduct(from.frontWheelbasePosition() - from.rearWheelbasePosition()) > 0);
                    }
                    Assert.True(LastFront(sp).DistanceTo(new Point3d(60, -20, 0)) < 0.1);
                });
            }
            finally
            {
                template.VehicleSpeed = speed;
                paths.TurnWheelsOnStopForward = turnOnStop;
            }
        }

        [Fact]
        public void ContinuedDriveGoesOnFromTheLastStepAndMarksClashes()
        {
            var id = Drive(ObjectId.Null, "20,5", "");
            // A wall across x = 30, between the first drive's end near (20,5) and the next target
            // (40,20).
            var wall = Add(new Line(new Point3d(30, -10, 0), new Point3d(30, 30, 0)));
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var sp = (ZenvaNexEntityMgd)tr.GetObject(id, OpenMode.ForWrite);
                // The operation watches the wall by id and uses the first item of the clash
                // detection set up in the same transaction.
                sp.addClashOperation(new ZenvaNexClashOperationObjectsMgd(EClashOp.eClashEnvelope, new List<ObjectId> { wall }, MiteroInitialize.InitializeClashDetection(tr).Item1, true));
                sp.setClashesEnabled(true);
                tr.Commit();
            }

            Drive(id, "40,20", "");

            Assert.Equal(2u, Read(id, sp => sp.generatorsCount()));
            // The continued generator starts exactly where the first one's last step stood.
            Assert.True(Read(id, sp => Front(sp, 1, 0).DistanceTo(Front(sp, 0, sp.dynamicStepsCount(0) - 1))) < 1e-9);
            Assert.True(Read(id, LastFront).DistanceTo(new Point3d(40, 20, 0)) < 0.1);
            // the clash markers (a circle and a cross) drawn in the last drag sit on the wall
            var markers = Doc.Editor.LastDragDraw.Geometry.Recorded.Where(r => r.Source is Circle).ToList();
            Assert.NotEmpty(markers);
            // The middle of each marker's X range is 30, the wall's X, to six decimals.
            Assert.All(markers, m => Assert.Equal(30, (m.Points.Min(p => p.X) + m.Points.Max(p => p.X)) / 2, 6));
        }

        [Fact]
        public void ContinueDriveRejectsAnAnalysisThatIsNoSimulation()
        {
            var guide = Add(new Line(new Point3d(0, 50, 0), new Point3d(30, 50, 0)));
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), guide, new Point3d(1, 50, 0), 0);

            // A guided analysis is not a simulation, so the controller refuses to continue it.
            Assert.False(new SimulationWpfDialogController().doit(id));
        }

        [Fact]
        public void AnimationShowsTheVehicleAtTheSliderStep()
        {
            // The constructor rejects a null id.
            Assert.Throws<ArgumentException>(() => new MiteroUiAnimationContext(ObjectId.Null));
            var id = Drive(ObjectId.Null, "20,5", "");
            // The transient list is read once here and checked again after the animation closes.
            var transients = TransientManager.CurrentTransientManager.Transients;
            var animation = new MiteroUiAnimationContext(id);
            // Slider positions are step indices, from 0 to the last step.
            Assert.Equal(Read(id, sp => sp.dynamicStepsCount(0) - 1), animation.SliderMax);

            animation.SetSliderPosition(animation.SliderMax);

            var extents = new Extents3d();
            foreach (Curve curve in transients.OfType<Curve>())
                extents.AddExtents(curve.GeometricExtents);
            Assert.NotEmpty(transients);
            // At the last step the vehicle spans x = 20, near where the drive ended, and lies
            // wholly right of x = 0, where the first step's front stood.
            Assert.True(extents.MinPoint.X < 20 && extents.MaxPoint.X > 20 && extents.MinPoint.X > 0);
            // Closing the dialog removes the transients it drew.
            animation.CloseDialogCommand();
            Assert.Empty(transients);
        }

        [Fact]
        public void ClashOperationAddedAndRemoved()
        {
            var id = Drive(ObjectId.Null, "20,5", "");
            var wall = Add(new Line(new Point3d(10, -10, 0), new Point3d(10, 10, 0)));
            // The settings data find the analysis by its old id pointer; with no clash operations
            // yet, loading them reports false.
            var clashes = new MiteroClashHorizontalSettingsData { Id = (ulong)id.OldIdPtr };
            Assert.False(clashes.FromZenvaNexClashOperations());
            clashes.ClashEnvelopContext.GetWindowHandle += (s, e) => { };
            // The wall's handle answers the selection prompt.
            HostFixture.Input(wall.Handle.ToString());

            Assert.True(clashes.ClashEnvelopContext.RequestSelectEntities());
            // Marking the envelope context active makes Save write one operation and turn clashes
            // on.
            clashes.ClashEnvelopContext.IsActive = true;
            clashes.Save();

            Assert.Equal(1u, Read(id, sp => sp.clashOperationsCount()));
            Assert.True(Read(id, sp => sp.clashesEnabled()));
            // A fresh settings object reloads the saved operation together with its selected wall.
            var again = new MiteroClashHorizontalSettingsData { Id = (ulong)id.OldIdPtr };
            Assert.True(again.FromZenvaNexClashOperations());
            Assert.Equal(new object[] { wall }, again.ClashEnvelopContext.GetSelectedEntities());

            // With the selection cleared, saving removes the operation and turns clashes off.
            again.ClashEnvelopContext.ClearSelectedEntities();
            again.Save();

            Assert.Equal(0u, Read(id, sp => sp.clashOperationsCount()));
            Assert.False(Read(id, sp => sp.clashesEnabled()));
        }

        [Fact]
        public void ContinuedReverseDriveOffersNoSpiralKeyword()
        {
            var paths = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings;
            bool turnOnStop = paths.TurnWheelsOnStopForward;
            paths.TurnWheelsOnStopForward = false;
            try
            {
                // The Reverse keyword before the pick makes the first drive go backwards.
                var id = Drive(ObjectId.Null, "Reverse", "-20,-2", "");
                Assert.Equal(EDriveDirection.eDriveBackward, Read(id, sp => sp.generatorInfo(sp.generatorsCount() - 1).DriveDirection));

                bool? shownReversed = null;
                // ??= keeps only the first direction the continued drive reports.
                Opened = context => context.ReadDirectionChanged += (s, e) => shownReversed ??= e.NewValue;
                // The spiral-less keyword is given first; the drive continues in reverse, and the
                // shared wheel setting stays false.
                Drive(id, MiteroUiStrings.Instance().SimulationSpiralLessKeyward, "");

                Assert.False(paths.TurnWheelsOnStopForward);
                Assert.True(shownReversed);
            }
            finally
            {
                paths.TurnWheelsOnStopForward = turnOnStop;
                // Opened is static, so it is cleared for the tests that follow.
                Opened = null;
            }
        }
    }
}
