/*
 * Supplies placeholder objects that implement the UI settings interfaces, so settings dialogs can
 * be shown and exercised without real data. Constructors fill flags, colors, line types and
 * numbers with random values. Nested objects, such as a template's graph, report and turn
 * prediction settings, are built the same way. Line type and hatch choices come from
 * SweptPathUIGlobals.SweptSettingsService, so that service must be set before any analysis or turn
 * prediction object is constructed. DummySweptPathSettings keeps an in-memory template list that
 * callers can empty and refill.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.DebuggingMethods;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    /// <summary>
    /// Shared base for the horizontal, vertical and template settings. It randomizes the display
    /// options that all three inherit.
    /// </summary>
    internal abstract class DummyAnalysisSettings : DummyContextBase, IAnalysisSettings
    {
        protected DummyAnalysisSettings()
        {
            // Each flag reads the clock again, and the parity of the tick count acts as a coin
            // flip. The five flags are usually equal, but they can differ when the tick count
            // changes between reads.
            IsEnvelopChecked = (DateTime.Now.Ticks % 2) == 0;
            IsHatchChecked = (DateTime.Now.Ticks % 2) == 0;
            IsPathChecked = (DateTime.Now.Ticks % 2) == 0;
            IsAxlesTracesChecked = (DateTime.Now.Ticks % 2) == 0;
            IsWheelsoutLineChecked = (DateTime.Now.Ticks % 2) == 0;

            // Every color property gets its own DummyColorIndex, so each one carries an
            // independent random color.
            WheelsoutLineColor = new DummyColorIndex();
            VehicleColor = new DummyColorIndex();
            AxleTracesColor = new DummyColorIndex();
            PathColor = new DummyColorIndex();
            HatchColor = new DummyColorIndex();
            EnvelopColor = new DummyColorIndex();


            // GetRandomValue picks one entry from the names the settings service returns. The
            // service is read through the global, so a null service throws here.
            EnvelopLineType = EnumEx.GetRandomValue(SweptPathUIGlobals.SweptSettingsService.GetLineTypes());
            HatchPattern = EnumEx.GetRandomValue(SweptPathUIGlobals.SweptSettingsService.GetHashes());
            PathLineType = EnumEx.GetRandomValue(SweptPathUIGlobals.SweptSettingsService.GetLineTypes());
            WheelsOutlineLineType = EnumEx.GetRandomValue(SweptPathUIGlobals.SweptSettingsService.GetLineTypes());
            AxleTracesLineType = EnumEx.GetRandomValue(SweptPathUIGlobals.SweptSettingsService.GetLineTypes());

            // Next(0, 11) yields 0 to 10, so the transparency is a multiple of ten from 0 to 100;
            // a draw of 7 gives 70. The product is already a whole number, so Ceiling does not
            // change it.
            HatchTransparency = (int)Math.Ceiling(Randoms.RND.Next(0, 11) * 10.0);
        }

        public IColorIndex AxleTracesColor { get; set; }

        public string AxleTracesLineType { get; set; }

        /// <summary>
        /// The constructor does not set DirectionChanges, End or Start, so they stay false.
        /// </summary>
        public bool DirectionChanges { get; set; }

        public bool End { get; set; }

        public IColorIndex EnvelopColor { get; set; }

        public string EnvelopLineType { get; set; }

        public IColorIndex HatchColor { get; set; }

        public string HatchPattern { get; set; }

        public int HatchTransparency { get; set; }

        public bool IsAxlesTracesChecked { get; set; }

        public bool IsEnvelopChecked { get; set; }

        public bool IsHatchChecked { get; set; }

        public bool IsPathChecked { get; set; }

        public bool IsWheelsoutLineChecked { get; set; }

        public IColorIndex PathColor { get; set; }

        public string PathLineType { get; set; }

        public bool Start { get; set; }

        public IColorIndex VehicleColor { get; set; }

        public IColorIndex WheelsoutLineColor { get; set; }

        public string WheelsOutlineLineType { get; set; }
    }

    /// <summary>
    /// Random color entry whose Title lists the red, green and blue components of the color that
    /// ColorId converts to, as comma-separated numbers such as "12, 200, 34".
    /// </summary>
    internal class DummyColorIndex : DummyContextBase, IColorIndex
    {
        public DummyColorIndex()
        {
            ColorId = Randoms.GetColor();
            Color color = ColorsEx.FromRgb(ColorId);
            Title = $"{color.R}, {color.G}, {color.B}";
        }

        public Int32 ColorId { get; set; }
    }

    internal class DummyGraphSettings : DummyContextBase, IGraphSettings
    {
        /// <summary>
        /// NextDouble returns values in [0, 1), so the label height and both scales are always
        /// below one.
        /// </summary>
        public DummyGraphSettings()
        {
            ViewColor = new DummyColorIndex();
            LabelHeight = Randoms.RND.NextDouble();
            ScaleX = Randoms.RND.NextDouble();
            ScaleY = Randoms.RND.NextDouble();
        }

        public Double LabelHeight { get; set; }

        public Double ScaleX { get; set; }

        public Double ScaleY { get; set; }

        public IColorIndex ViewColor { get; set; }
    }

    /// <summary>
    /// Adds nothing to the base. It exists so the horizontal interface has a concrete instance with
    /// random values.
    /// </summary>
    internal class DummyHorizontalanalysisSettings : DummyAnalysisSettings, IHorizontalanalysisSettings
    {
        public DummyHorizontalanalysisSettings()
        {
        }
    }

    internal class DummySweptPathSettings : DummyContextBase, ISweptGeneralSettings
    {
        public const Int32 VERSION = 0;

        /// <summary>
        /// All three directories are rooted at the user path, and the library and blocks folders
        /// are subfolders of it.
        /// </summary>
        public DummySweptPathSettings()
        {
            SettingsDirectory = SweptPathUIGlobals.AppUserPath;
            VehicleLibDirectory = Path.Combine(SweptPathUIGlobals.AppUserPath, Statics.LIBRARY);
            BlocksLibDirectory = Path.Combine(SweptPathUIGlobals.AppUserPath, Statics.BLOCKS);
        }

        public String BlocksLibDirectory { get; set; }

        /// <summary>
        /// DefaultVehicleId and SelectedTemplateId start at zero.
        /// </summary>
        public UInt64 DefaultVehicleId { get; set; }

        public UInt64 SelectedTemplateId { get; set; }

        public string SettingsDirectory { get; set; }

        public string VehicleLibDirectory { get; set; }
        /// <summary>
        /// Starts empty, so templates exist only after AddTemplate calls.
        /// </summary>
        private List<DummySweptTemplate> Templates { get; set; } = [];

        /// <summary>
        /// The argument is stored through an as cast. A DummySweptTemplate is kept as itself, but
        /// any other implementation is added as a null entry.
        /// </summary>
        public void AddTemplate(ISweptTemplateSetttings clonedVersion)
        {
            Templates.Add(clonedVersion as DummySweptTemplate);
            QC.Log($"{clonedVersion.Title} is added", "Info");
        }

        /// <summary>
        /// Returns the template with the given id. When none matches, the first stored template is
        /// chosen, its id becomes the selected one, and the settings service saves. With an empty
        /// list, First throws InvalidOperationException.
        /// </summary>
        public ISweptTemplateSetttings GetTemplate(UInt64 id)
        {
            DummySweptTemplate sweptTemplate = Templates.FirstOrDefault(x => x.Id == id);
            if (sweptTemplate is null)
            {
                sweptTemplate = Templates.First();
                SelectedTemplateId = sweptTemplate.Id;
                SweptPathUIGlobals.SweptSettingsService.Save();
            }
            return sweptTemplate;
        }

        public List<ISweptTemplateSetttings> GetTemplates()
        {
            // Returns a new list, so callers can remove templates from the store while looping
            // over the result.
            return [.. Templates.Cast<ISweptTemplateSetttings>()];
        }

        public void RemoveTemplate(ISweptTemplateSetttings template)
        {
            // A template that is not in the list leaves the list unchanged.
            Templates.Remove(template as DummySweptTemplate);
            QC.Log($"{template.Title} is Removed", "Info");
        }

        /// <summary>
        /// Returns FOLDERMUSTNOTBEEMPTY when the directory does not exist and an empty string when
        /// it does. DirectoryInfo throws for a null or empty path, so callers check for those
        /// first. The other two validators work the same way.
        /// </summary>
        public String ValidateBlocksLibPath(string newBlocksLibPath)
        {
            DirectoryInfo dirInfo = new(newBlocksLibPath);
            return !dirInfo.Exists ? Statics.FOLDERMUSTNOTBEEMPTY : string.Empty;
        }

        public String ValidateSettingsPath(string newValue)
        {
            DirectoryInfo dirInfo = new(newValue);
            return !dirInfo.Exists ? Statics.FOLDERMUSTNOTBEEMPTY : string.Empty;
        }

        public String ValidateVehicleLibPath(string newValue)
        {
            DirectoryInfo dirInfo = new(newValue);
            return !dirInfo.Exists ? Statics.FOLDERMUSTNOTBEEMPTY : string.Empty;
        }
    }

    internal class DummySweptTemplate : DummyAnalysisSettings, ISweptTemplateSetttings
    {
        /// <summary>
        /// Builds new nested settings objects, so each template owns its own vertical, horizontal,
        /// report, turn prediction and graph settings.
        /// </summary>
        public DummySweptTemplate()
        {
            DuplicateCombinationPrefix = Statics.NEW;
            MidOrdinateDistance = Randoms.RND.NextDouble();
            VehicleSpeed = Randoms.RND.NextDouble();
            VehicleStep = Randoms.RND.NextDouble();
            VerticalAnalysisSettings = new DummyVerticalAnalysisSettings();
            HorizontalAnalysisSettings = new DummyHorizontalanalysisSettings();
            VehicleReportsSettings = new DummyVehicleReportsSettings();
            TurnPredictSettings = new DummyTurnPredictionSettings();
            GraphSettings = new DummyGraphSettings();
        }

        /// <summary>
        /// DrawingUnits is not set and stays null; IsBuiltIn and IsMetric stay false.
        /// </summary>
        public String DrawingUnits { get; set; }

        public String DuplicateCombinationPrefix { get; set; }

        public IGraphSettings GraphSettings { get; set; }

        public IHorizontalanalysisSettings HorizontalAnalysisSettings { get; set; }

        public bool IsBuiltIn { get; set; }

        public bool IsMetric { get; set; }

        public Double MidOrdinateDistance { get; set; }

        public ITurnPredictionSettings TurnPredictSettings { get; set; }

        public IVehicleReportsSettings VehicleReportsSettings { get; set; }

        public Double VehicleSpeed { get; set; }

        public Double VehicleStep { get; set; }

        public IVerticalanalysisSettings VerticalAnalysisSettings { get; set; }
    }

    internal class DummyTurnPredictionSettings : DummyContextBase, ITurnPredictionSettings
    {
        /// <summary>
        /// Only the forward, backward and horizontal buffer options are randomized. The vertical
        /// buffer color, offset, flag and line type keep their defaults, so VerticalBufferColor is
        /// null.
        /// </summary>
        public DummyTurnPredictionSettings()
        {
            IsForwardChecked = (DateTime.Now.Ticks % 2) == 0;
            IsBackwardChecked = (DateTime.Now.Ticks % 2) == 0;
            IsHorizontalBufferChecked = (DateTime.Now.Ticks % 2) == 0;

            ForwardColor = new DummyColorIndex();
            BackwardColor = new DummyColorIndex();
            HorizontalBufferColor = new DummyColorIndex();
            PredictionHorizontalLineType = EnumEx.GetRandomValue(SweptPathUIGlobals.SweptSettingsService.GetLineTypes());
        }

        public IColorIndex BackwardColor { get; set; }

        public IColorIndex ForwardColor { get; set; }

        public IColorIndex HorizontalBufferColor { get; set; }

        public Double HorizontalBufferOffset { get; set; }

        public bool IsBackwardChecked { get; set; }

        public bool IsForwardChecked { get; set; }

        public bool IsHorizontalBufferChecked { get; set; }

        public string PredictionHorizontalLineType { get; set; }

        public IColorIndex VerticalBufferColor { get; set; }

        public Double VerticalBufferOffset { get; set; }

        public bool IsVerticalBufferChecked { get; set; }

        public string PredictionVerticalLineType { get; set; }
    }

    internal class DummyVehicleReportsSettings : DummyContextBase, IVehicleReportsSettings
    {
        /// <summary>
        /// The four Show flags are not set and start false.
        /// </summary>
        public DummyVehicleReportsSettings()
        {
            DimensionHeight = Randoms.RND.NextDouble();
            TextHeight = Randoms.RND.NextDouble();

            TextColor = new DummyColorIndex();
            DimensionsColor = new DummyColorIndex();
        }

        public Double DimensionHeight { get; set; }

        public IColorIndex DimensionsColor { get; set; }

        public bool ShowAxleData { get; set; }

        public bool ShowCouplingsData { get; set; }

        public bool ShowGeneralData { get; set; }

        public bool ShowSteeringData { get; set; }

        public IColorIndex TextColor { get; set; }

        public Double TextHeight { get; set; }
    }

    /// <summary>
    /// Like the horizontal type, it takes all its randomized values from DummyAnalysisSettings.
    /// </summary>
    internal class DummyVerticalAnalysisSettings : DummyAnalysisSettings, IVerticalanalysisSettings
    {
        public DummyVerticalAnalysisSettings()
        {
        }
    }
}
