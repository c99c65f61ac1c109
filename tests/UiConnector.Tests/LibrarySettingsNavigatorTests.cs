/*
 * Exercises the library, navigator and settings services inside the shared start of collection
 * "Host". The library tests take the global service after MiteroInitialize.Initialize and use the
 * first shipped metric or imperial combination as their source. They wrap each vehicle or trailer
 * in a SettingsContextModel, as the dialogs do, and check results through fresh readers of the
 * files written. Analyses for the navigator are drawn through HostFixture.Analyse on new straight
 * paths. Most changes that reach disk are removed or reset before a test ends, because every test
 * in the collection shares the same settings folder and globals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mitero.SweptPathUI;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using UiConnector.Settings;
using VelvoTix;
using Xunit;
using static UiConnector.Tests.HostFixture;

namespace UiConnector.Tests
{
    /// <summary>
    /// The vehicle library, navigator and settings dialogs' jobs, through the contexts and services
    /// their controllers hand them, called as the dialogs' view models call them.
    /// </summary>
    [Collection("Host")]
    public class LibrarySettingsNavigatorTests
    {
        private static MiteroUiLibraryService Libraries()
        {
            // The service is read from SweptPathUIGlobals only after Initialize has run. The cast
            // lets the tests use members of the concrete class, such as FolderPath and
            // GetVehicleSettings.
            MiteroInitialize.Initialize();
            return (MiteroUiLibraryService)SweptPathUIGlobals.LibService;
        }

        private static ICombinationUnit Shipped(MiteroUiLibraryService service, bool metric)
        {
            // Takes the first built-in library whose IsMetric matches, then its first combination.
            // First throws if either is missing, which fails the test at once.
            return service.GetCombinations(service.GetLibraries().First(l => l.IsBuiltInLibrary && l.IsMetric == metric).Id).First();
        }

        private static ISettingsContextModel Unit(IVehicleUnit unit)
        {
            // A unit that is neither IVehicle nor ITrailer fails here with InvalidCastException.
            ISettings settings = unit is IVehicle vehicle ? vehicle.GetSettings() : ((ITrailer)unit).GetSettings();
            return new SettingsContextModel(settings) { VehicleUnit = unit };
        }

        /// <summary>Copies a combination into a library the way the library dialog duplicates one.</summary>
        private static ISettingsContextModel[] Duplicate(MiteroUiLibraryService service, ICombinationUnit source, ICombinationUnit copy, ulong libraryId)
        {
            // The copy is added before its units, so each cloned unit can point at copy.Id.
            service.AddCombination(copy, libraryId);
            var units = new List<ISettingsContextModel>();
            // The locomotive comes first and the source's trailers follow, so index 0 of the
            // returned array is always the vehicle's settings; LibrarySavedAndReadBack edits
            // units[0] on that basis.
            foreach (IVehicleUnit unit in new IVehicleUnit[] { service.GetVehicle(source.LocoMotiveId) }.Concat(service.GetTrailers(source.Id)))
            {
                var settings = (SettingsContextModel)Unit(unit);
                // After Duplicate and Save, settings.Settings.Id is the id the cloned unit takes
                // as its SettingsId below; the source unit keeps its own.
                settings.Duplicate();
                settings.Save();
                var newUnit = unit.Clone<IVehicleUnit>();
                // The model is pointed at the clone, so the array returned describes the copy's
                // units.
                settings.VehicleUnit = newUnit;
                newUnit.CombinationUnitId = copy.Id;
                newUnit.SettingsId = settings.Settings.Id;
                if (newUnit is IVehicle vehicle)
                {
                    // A combination has one locomotive, so the copy's LocoMotiveId is set once, to
                    // the cloned vehicle's id.
                    copy.LocoMotiveId = vehicle.Id;
                    service.AddVehicle(vehicle);
                }
                else
                {
                    service.AddTrailer((ITrailer)newUnit);
                }
                units.Add(settings);
            }
            return units.ToArray();
        }

        [Fact]
        public void DuplicatedSettingsAreStoredUnderTheIdTheUnitGetsAndEditsCanBeUndone()
        {
            var service = Libraries();
            var settings = (SettingsContextModel)Unit(service.GetVehicle(Shipped(service, true).LocoMotiveId));
            settings.Duplicate();
            settings.Save();
            // The id is read after Save, so it is the duplicate's id, not the shipped one.
            ulong id = settings.Settings.Id;
            double width = settings.VehicleBodyData.Width;

            settings.VehicleBodyData.Width = width + 1;
            // RestoreValues must bring back both the model's width and the stored settings found
            // under the new id, so the edit of +1 reaches neither.
            settings.RestoreValues();

            Assert.Equal(width, settings.VehicleBodyData.Width);
            Assert.Equal(width, service.GetVehicleSettings(id).GetVehicleBody().Width);
        }

        [Fact]
        public void LibrarySavedAndReadBack()
        {
            var service = Libraries();
            // Confirming the dialog changes DefaultVehicleId (checked at the end of the dialog
            // block), so the old value is kept and written back as the test's last step.
            ulong defaultVehicle = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId;
            var library = service.GetNewLibrary(true);
            library.Title = "Own vehicles";
            service.AddLibrary(library);
            string file = MiteroGlobalVehicleLibraryCollection.findLibraryFileName(library.Id);
            // The new library's file must lie in the service's library folder.
            Assert.StartsWith(service.FolderPath, file);

            var source = Shipped(service, true);
            var combination = source.Clone<ICombinationUnit>();
            combination.Title = "Own truck";
            var units = Duplicate(service, source, combination, library.Id);
            units[0].VehicleBodyData.Width = 2.6;
            service.UpdateCombination(combination, library.Id, units);

            // The modal dialog's choice comes back as the engine vehicle the analysis is made with.
            var context = new MiteroUiVehicleLibraryContext { IsViewOnly = true, LibService = service, SelectedCombinationUnit = combination };
            context.ConfirmDialogCommand();
            var chosen = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(context.SelectedCombinationUnit, service, out _, out _);
            Assert.Equal(2.6, chosen.width());
            // Two parts: the cloned truck and the single trailer of the shipped combination,
            // matching the Assert.Single on trailers after the reread.
            Assert.Equal(2, chosen.vehicleComposition().Count);
            Assert.Equal(combination.LocoMotiveId, MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId);

            // Read from the library folder again, as after a change of the library folder.
            MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
            MiteroInitialize.InitializeLibrary(false);
            // The reread service is taken anew from SweptPathUIGlobals and is not the service used
            // above.
            var back = (MiteroUiLibraryService)SweptPathUIGlobals.LibService;
            Assert.Equal("Own vehicles", back.GetLibrary(library.Id).Title);
            var read = back.GetCombinations(library.Id).Single();
            Assert.Equal("Own truck", read.Title);
            Assert.Equal(2.6, back.GetVehicle(read.LocoMotiveId).GetSettings().GetVehicleBody().Width);
            Assert.Single(back.GetTrailers(read.Id));

            // Removing the combination leaves the library's file with no vehicles; RemoveLibrary
            // then deletes the file itself.
            read.Remove();
            Assert.Empty(MiteroGlobalVehicleLibraryCollection.readFromFile(file).Vehicles);
            back.RemoveLibrary(back.GetLibrary(library.Id));
            Assert.False(File.Exists(file));
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = defaultVehicle;
        }

        [Fact]
        public void VehicleWithoutSettingsIsRemoved()
        {
            var service = Libraries();
            // A bare MiteroUiVehicle has no settings, yet Remove still takes it out of the
            // service.
            var vehicle = new MiteroUiVehicle { LibService = service };
            service.AddVehicle(vehicle);

            vehicle.Remove();

            Assert.Null(service.GetVehicle(vehicle.Id));
        }

        [Fact]
        public void EditedLibraryKeepsItsFileAndAnotherWithItsIdIsRefused()
        {
            var service = Libraries();
            var library = service.GetNewLibrary(false);
            library.Title = "Imperial own";
            service.AddLibrary(library);
            string file = MiteroGlobalVehicleLibraryCollection.findLibraryFileName(library.Id);

            // The dialog edits a clone and gives it the original's id back.
            var edited = library.Clone<ILibrary>();
            edited.Id = library.Id;
            edited.Title = "Imperial trucks";
            edited.Country = "US";
            service.UpdateLibrary(edited);
            var other = service.GetNewLibrary(true);
            // The second library reuses the first one's id, so AddLibrary must refuse it.
            other.Id = library.Id;
            other.Title = "Clash";
            service.AddLibrary(other);

            // Single also proves that the clashing library was not added next to the edited one.
            Assert.Equal("Imperial trucks", service.GetLibraries().Single(l => l.Id == library.Id).Title);
            // The file name stays the same through the change of title.
            Assert.Equal(file, MiteroGlobalVehicleLibraryCollection.findLibraryFileName(library.Id));
            var json = MiteroGlobalVehicleLibraryCollection.readFromFile(file);
            Assert.Equal(("Imperial trucks", "US"), (json.Name, json.Country));
            service.RemoveLibrary(edited);
        }

        [Fact]
        public void VehicleValidationNamesTheWrongValues()
        {
            var service = Libraries();
            var truck = Unit(service.GetVehicle(Shipped(service, true).LocoMotiveId));
            // The shipped truck is expected to give no reports at all.
            Assert.Empty(service.ValidateSettings([truck], 0));

            truck.VehicleBodyData.Width = 0;
            truck.GeneralData.VehicleUnitName = " ";
            var reports = service.ValidateSettings([truck], 0).ToList();

            var strings = MiteroUiStrings.Instance();
            // Three reports come from two bad values: the blank name and the width of 0. They are
            // expected in this order, and the block warning falls under IGeneralData with the name
            // warning.
            Assert.Equal(new[] { strings.WarningInvalidName, strings.WarningBlockDoesntExist, strings.WarningInvalidWidth }, reports.Select(r => r.ErrorMessage));
            Assert.Equal(new[] { typeof(IGeneralData), typeof(IGeneralData), typeof(IVehicleBodyData) }, reports.Select(r => r.SettingsDataType));
        }

        [Fact]
        public void AnglesGoToTheEngineInRadiansAndLengthsInTheLibraryUnits()
        {
            var service = Libraries();
            var truck = Unit(service.GetVehicle(Shipped(service, true).LocoMotiveId));
            // The model shows degrees while the library holds 1.2 radians: 1.2 * 180 / π ≈ 68.755.
            Assert.Equal(1.2 * 180 / Math.PI, truck.CouplingsData.MaximumHorizontalArticulationAngle, 9);

            truck.CouplingsData.MaximumHorizontalArticulationAngle = 60;
            truck.SteeringData.CalculateMaxSteeringAngle = false;
            truck.SteeringData.AngleFrom = AngleFrom.MAXIMUMWHEELANGLE;
            // With CalculateMaxSteeringAngle off and the angle taken from MAXIMUMWHEELANGLE, the
            // 30° wheel angle becomes the steering limit: π/6 ≈ 0.5236. The 60° articulation
            // becomes π/3 ≈ 1.0472.
            truck.SteeringData.MaxWheelAngle = 30;
            var engine = service.CreateClonedLibServiceVehicle(null, out bool isImperial, [truck]);
            // The units come from the shipped metric library, so the engine vehicle is not
            // imperial.
            Assert.False(isImperial);
            Assert.Equal(Math.PI / 3, engine.rearCoupling().maxHAngle(), 9);
            Assert.Equal(Math.PI / 6, engine.steeringLimit().Value, 9);

            // a wheelbase raised in the dialog lengthens the combination by as much: the rear coupling keeps its place behind the rear axle
            var trailer = Unit(service.GetTrailers(Shipped(service, true).Id).First());
            // Baseline length of truck plus trailer, passing true to length(), before the
            // wheelbase edit.
            double length = service.CreateClonedLibServiceVehicle(null, out isImperial, [truck, trailer]).length(true);
            // Adds 0.5 to the first rear axle's effective wheelbase, so the length read back must
            // be exactly 0.5 longer, to nine places.
            truck.RearAxleData.First().EffectiveWheelBase += 0.5;
            Assert.Equal(length + 0.5, service.CreateClonedLibServiceVehicle(null, out isImperial, [truck, trailer]).length(true), 9);

            // Built from the imperial library's locomotive, so isImperial must turn true.
            service.CreateClonedLibServiceVehicle(null, out isImperial, [Unit(service.GetVehicle(Shipped(service, false).LocoMotiveId))]);
            Assert.True(isImperial);
        }

        /// <summary>
        /// Each call draws a new straight path from (0,0) to (30,0) and picks it at (1,0) with
        /// offset 0. Every analysis therefore has its own path, and the Single() in AnalysesOf
        /// holds.
        /// </summary>
        private static ObjectId Analysis(ESweptPathType type) =>
            Analyse(type, Vehicle(ELibraryUnits.eMetric, "Truck"), Add(Pline(1, 0, 0, 0, 30, 0, 0)), new Point3d(1, 0, 0), 0);

        [Fact]
        public void NavigatorGroupsFollowTheDrawingsAnalyses()
        {
            var horizontal = Analysis(ESweptPathType.eHorizontalSweptPath);
            var vertical = Analysis(ESweptPathType.eVerticalSweptPath);

            // As the navigator's controller builds it; the dialog's view model listens to its events.
            var service = new MiteroUiLibraryService(MiteroGlobalVehicleLibraryCollection.LibraryCollection);
            var context = new MiteroUiNavigatorContext { LibService = service };
            var events = new List<string>();
            context.AddSweptPathChanged += (o, e) => events.Add("added");
            context.ReadDeletedChanged += (o, e) => events.Add("deleted");
            // Finds the title of the group that holds a swept path whose Id equals the entity's
            // OldIdPtr as ulong. It gives null when no group holds it and throws if two groups do.
            Func<ObjectId, string> groupOf = id => context.GetSweptPaths().SingleOrDefault(g => g.GetSweptPaths().Any(p => p.Id == (ulong)id.OldIdPtr))?.Title;
            Assert.Equal((SweptPathKind.Horizontal, SweptPathKind.Vertical), (groupOf(horizontal), groupOf(vertical)));

            // What the reactor does when an analysis is appended or erased.
            var added = Analysis(ESweptPathType.eVerticalSweptPath);
            // The transaction only reads the entity for AddNewSweptPath and is left uncommitted.
            using (var tr = added.Database.TransactionManager.StartTransaction())
            {
                context.AddNewSweptPath((Entity)tr.GetObject(added, OpenMode.ForRead));
            }
            Assert.Equal(SweptPathKind.Vertical, groupOf(added));

            // The library service finds the analysis by the same ulong id that the navigator
            // groups use.
            var path = (MiteroUiSweptPath)service.GetSweptPath((ulong)horizontal.OldIdPtr);
            var vehicleInformation = path.GetCombinationSettings();
            // Demo mode: the analysis holds the demo vehicle.
            Assert.Equal("Truck and trailer (Demo)", vehicleInformation.GetCombinations(vehicleInformation.GetLibraries().Last().Id).Last().Title);

            // path.Delete erases the entity. DeleteSweptPath then gets it opened with openErased
            // true, since GetObject on an erased id needs that flag.
            path.Delete();
            using (var tr = horizontal.Database.TransactionManager.StartTransaction())
            {
                context.DeleteSweptPath((Entity)tr.GetObject(horizontal, OpenMode.ForRead, true));
            }
            Assert.True(horizontal.IsErased);
            Assert.Null(groupOf(horizontal));

            context.DeleteAllSweptPaths();
            Assert.All(context.GetSweptPaths(), g => Assert.Empty(g.GetSweptPaths()));
            // Only the first two events are checked: "added" from AddNewSweptPath, then "deleted"
            // from DeleteSweptPath. Any later events are not looked at.
            Assert.Equal(new[] { "added", "deleted" }, events.Take(2));
        }

        [Fact]
        public void TemplateSavedAndReadBackByStartUp()
        {
            MiteroInitialize.Initialize();
            MiteroInitialize.InitializeSettingsService();
            var service = SweptPathUIGlobals.SweptSettingsService;
            var settings = SweptPathUIGlobals.SweptSettings;
            var paths = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings;
            // The default template's title is kept so that the selection can be put back on it at
            // the end.
            string current = paths.Settings.DefaultTemplateSettings;

            // A duplicated template, edited on its pages and made current, as the settings dialog saves it.
            var source = settings.GetTemplates().First(t => t.IsMetric);
            bool sourceHatch = source.HorizontalAnalysisSettings.IsHatchChecked;
            var template = source.Clone<ISweptTemplateSetttings>();
            template.IsBuiltIn = false;
            template.Title = "Trucks";
            template.VehicleStep = 0.25;
            // Entry 2 of the metric drawing units is the one that must read back as eCentimeters.
            template.DrawingUnits = service.GetDrawingUnits(true)[2];
            template.HorizontalAnalysisSettings.IsHatchChecked = !sourceHatch;
            template.TurnPredictSettings.HorizontalBufferOffset = 0.7;
            template.VehicleReportsSettings.ShowAxleData = !source.VehicleReportsSettings.ShowAxleData;
            settings.AddTemplate(template);
            settings.SelectedTemplateId = template.Id;
            service.Save();

            // Read back the way start-up reads the settings folder and the paths settings.
            var files = Directory.GetFiles(paths.Settings.SettingsDirectory, MiteroStaticWindowsAndVaribles.SettingsTemplatePreffix() + "*.json");
            var read = new ZenvaNexGlobalSettingsTemplates(files).Templates.Select(t => new Mitero.SweptPathUI.Dialogs.SettingsControls.Models.MiteroUiSweptTemplate(t.Settings)).ToList();
            var trucks = read.Single(t => t.Title == "Trucks");
            // The paths settings file holds the selected template's title, here "Trucks", as the
            // default template.
            Assert.Equal("Trucks", new ZenvaNexGlobalPathsSettings(MiteroStaticWindowsAndVaribles.GeneralSettingsPathsFilePath()).Settings.DefaultTemplateSettings);
            Assert.Equal((0.25, (int)EDrawingUnits.eCentimeters, !sourceHatch, 0.7, !source.VehicleReportsSettings.ShowAxleData),
                (trucks.VehicleStep, MiteroUiUtils.DrawingUnitsFromString(trucks.DrawingUnits), trucks.HorizontalAnalysisSettings.IsHatchChecked, trucks.TurnPredictSettings.HorizontalBufferOffset, trucks.VehicleReportsSettings.ShowAxleData));
            Assert.False(trucks.IsBuiltIn);
            Assert.Contains(trucks.HorizontalAnalysisSettings.HatchPattern, service.GetHashes());
            // The source template on disk keeps its hatch flag, so editing the clone did not
            // change the source.
            Assert.Equal(sourceHatch, read.Single(t => t.Title == source.Title).HorizontalAnalysisSettings.IsHatchChecked);

            settings.RemoveTemplate(template);
            settings.SelectedTemplateId = settings.GetTemplates().First(t => t.Title == current).Id;
            service.Save();
            // Removing the template and saving again must delete its file, whose name contains the
            // title.
            Assert.DoesNotContain(Directory.GetFiles(paths.Settings.SettingsDirectory), f => f.Contains("Trucks"));
        }

        [Fact]
        public void SettingsSavedWithNoSelectedTemplate()
        {
            MiteroInitialize.Initialize();
            MiteroInitialize.InitializeSettingsService();
            var service = SweptPathUIGlobals.SweptSettingsService;
            var settings = SweptPathUIGlobals.SweptSettings;
            ulong selected = settings.SelectedTemplateId;
            string blocks = settings.BlocksLibDirectory;
            // Zero stands for no selected template; Save must still write the paths settings.
            settings.SelectedTemplateId = 0;
            settings.BlocksLibDirectory = Path.Combine(Path.GetTempPath(), "blocks");
            try
            {
                service.Save();
                // The paths file's ReportsDirectory is expected to equal BlocksLibDirectory with a
                // trailing separator added by PathAddBackslash.
                Assert.Equal(MiteroUtils.PathAddBackslash(settings.BlocksLibDirectory), new ZenvaNexGlobalPathsSettings(MiteroStaticWindowsAndVaribles.GeneralSettingsPathsFilePath()).Settings.ReportsDirectory);
            }
            finally
            {
                // Restored and saved again even after a failure, so the paths file holds the
                // earlier values for later tests.
                settings.SelectedTemplateId = selected;
                settings.BlocksLibDirectory = blocks;
                service.Save();
            }
        }
    }
}
