/*
 * Keeps a UI model of a global swept-path settings template and copies its values from the engine
 * template model and back. The constructor reads every field and builds the child models
 * (vertical, horizontal, report, turn prediction, graph) from the template's sub-objects, and
 * ToZenvaNex writes the same fields back into a given template. Units change type on the
 * way: DrawingUnits passes through a string conversion in MiteroUiUtils, and LibraryUnits
 * becomes the IsMetric flag.
 */
using Mitero.SweptPathUI;
using Mitero.SweptPathUI.Dialogs.SettingsControls;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    class MiteroUiSweptTemplate : MiteroUiContextBase, ISweptTemplateSetttings
    {
        /// <summary>
        /// Expects both analysis objects to be present, since the turn prediction model reads
        /// fields from each of them directly.
        /// </summary>
        public MiteroUiSweptTemplate(ZenvaNexGlobalSettingsTemplateModel settings)
        {
            this.Title = settings.Name;
            this.VehicleSpeed = settings.VehicleSpeed;
            this.VehicleStep = settings.VehicleStep;
            this.DrawingUnits = MiteroUiUtils.StringFromDrawingUnits((VelvoTix.EDrawingUnits)settings.DrawingUnits);
            this.DuplicateCombinationPrefix = settings.DuplicateCombinationPrefix;
            this.MidOrdinateDistance = settings.MidOrdinateDistance;
            this.IsBuiltIn = settings.IsReadOnly;
            // Any LibraryUnits other than eMetric reads as false here and is written back as
            // eImperial.
            this.IsMetric = settings.LibraryUnits == (int)VelvoTix.ELibraryUnits.eMetric;
            VerticalAnalysisSettings = new MiteroUiVerticalAnalysisSettings(settings.VerticalAnalysisSettings);
            HorizontalAnalysisSettings = new MiteroUiHorizontalAnalysisSettings(settings.HorizontalAnalysisSettings);
            VehicleReportsSettings = new MiteroUiVehicleReportsSettings(settings.VehicleProfile);

            // Turn prediction takes both analysis objects because its flags and safety buffers are
            // spread over them.
            TurnPredictSettings = new MiteroUiTurnPredictionSettings(settings.HorizontalAnalysisSettings, settings.VerticalAnalysisSettings);
            GraphSettings = new MiteroUiGraphSettings(settings.HorizontalAnalysisSettings);

        }

        /// <summary>
        /// The casts below rely on the child properties still holding the concrete classes that the
        /// constructor created.
        /// </summary>
        public void ToZenvaNex(ZenvaNexGlobalSettingsTemplateModel settings)
        {
            settings.Name = this.Title;
            settings.VehicleSpeed = this.VehicleSpeed;
            settings.VehicleStep = this.VehicleStep;
            settings.DrawingUnits = MiteroUiUtils.DrawingUnitsFromString(this.DrawingUnits);
            settings.DuplicateCombinationPrefix = this.DuplicateCombinationPrefix;
            settings.MidOrdinateDistance = this.MidOrdinateDistance;
            settings.IsReadOnly = this.IsBuiltIn;
            settings.LibraryUnits = (int)(this.IsMetric ? VelvoTix.ELibraryUnits.eMetric : VelvoTix.ELibraryUnits.eImperial);
            // A missing analysis object is created first, so the child models have a target to
            // write into.
            if (settings.VerticalAnalysisSettings == null)
                settings.VerticalAnalysisSettings = new UiConnector.Settings.ZenvaNexVerticalAnalysisSettings();
            (VerticalAnalysisSettings as MiteroUiVerticalAnalysisSettings).ToZenvaNex(settings.VerticalAnalysisSettings);

            // Both analysis objects are then written again by the turn prediction and graph
            // models, so whatever those later writes set on the shared objects is what remains.
            if (settings.HorizontalAnalysisSettings == null)
                settings.HorizontalAnalysisSettings = new ZenvaNexHorizontalAnalysisSettings();
            (HorizontalAnalysisSettings as MiteroUiHorizontalAnalysisSettings).ToZenvaNex(settings.HorizontalAnalysisSettings);
            if (settings.VehicleProfile == null)
                settings.VehicleProfile = new ZenvaNexVehicleProfile();
            (VehicleReportsSettings as MiteroUiVehicleReportsSettings).ToZenvaNex(settings.VehicleProfile);


            (TurnPredictSettings as MiteroUiTurnPredictionSettings).ToZenvaNex(settings.HorizontalAnalysisSettings, settings.VerticalAnalysisSettings);
            (GraphSettings as MiteroUiGraphSettings).ToZenvaNex(settings.HorizontalAnalysisSettings);
            (GraphSettings as MiteroUiGraphSettings).ToZenvaNex(settings.VerticalAnalysisSettings);

            
        }

        /// <summary>
        /// The copy gets its own child models, read back from a template model this one is
        /// written into, so editing a duplicated template leaves its source as it was.
        /// </summary>
        public override T Clone<T>()
        {
            var settings = new ZenvaNexGlobalSettingsTemplateModel();
            ToZenvaNex(settings);
            return (T)(object)new MiteroUiSweptTemplate(settings);
        }

        public double VehicleSpeed { get; set; }

        public double VehicleStep { get; set; }

        public string DrawingUnits { get; set; }

        public string DuplicateCombinationPrefix { get; set; }

        public double MidOrdinateDistance { get; set; }

        /// <summary>
        /// Carries the template's IsReadOnly flag.
        /// </summary>
        public bool IsBuiltIn { get; set; }

        public bool IsMetric { get; set; }

        public IVerticalanalysisSettings VerticalAnalysisSettings
        {
            get;
            set;
        }

        public IHorizontalanalysisSettings HorizontalAnalysisSettings
        {
            get;
            set;
        }

        public ITurnPredictionSettings TurnPredictSettings
        {
            get;
            set;
        }

        public IGraphSettings GraphSettings
        {
            get;
            set;
        }

        public IVehicleReportsSettings VehicleReportsSettings
        {
            get;
            set;
        }
    }
}
