/*
 * The analysis settings shared by the horizontal and vertical models of the settings dialog. The
 * colours, line types and hatch are copied from the template's analysis settings; the check boxes
 * are bits of its GraphicsStyle (an EAnalysisType mask): envelope, wheel traces for the axle
 * traces, axis for the path, hatch, and the start, end and direction-change vehicles of the
 * horizontal or vertical analysis. ToZenvaNex writes the same values back and leaves the other
 * bits of GraphicsStyle as they were. The template holds no wheel-outline switch or colour, so
 * those two start as shown in the vehicle colour and stay in the model.
 */
using System;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector.MileZa;
using UiConnector.Settings;
using VelvoTix;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    internal abstract class MiteroUiAnalysisSettings : MiteroUiContextBase, IAnalysisSettings
    {
        private readonly EAnalysisType _startStyle;
        private readonly EAnalysisType _endStyle;

        protected MiteroUiAnalysisSettings(ZenvaNexAnalysisSettings settings)
        {
            bool isVertical = settings is ZenvaNexVerticalAnalysisSettings;
            _startStyle = isVertical ? EAnalysisType.ePathVehicleTracesVBeginAnalysis : EAnalysisType.ePathVehicleTracesHBeginAnalysis;
            _endStyle = isVertical ? EAnalysisType.ePathVehicleTracesVEndAnalysis : EAnalysisType.ePathVehicleTracesHEndAnalysis;

            VehicleColor = new MiteroUiColorIndex(settings.VehicleColor);
            EnvelopColor = new MiteroUiColorIndex(settings.EnvelopeColor);
            PathColor = new MiteroUiColorIndex(settings.RouteColor);
            AxleTracesColor = new MiteroUiColorIndex(settings.AxlesTracesColor);
            HatchColor = new MiteroUiColorIndex(settings.HatchColor);
            WheelsoutLineColor = new MiteroUiColorIndex(settings.VehicleColor);
            HatchTransparency = Convert.ToInt32(settings.HatchTranparency);
            HatchPattern = settings.HatchPattern;
            EnvelopLineType = settings.EnvelopLineType;
            PathLineType = settings.PathLineType;
            WheelsOutlineLineType = settings.WheelsOutlineLineType;
            AxleTracesLineType = settings.AxleTracesLineType;

            EAnalysisType style = (EAnalysisType)settings.GraphicsStyle;
            IsEnvelopChecked = style.HasFlag(EAnalysisType.eEnvelopeAnalysis);
            IsAxlesTracesChecked = style.HasFlag(EAnalysisType.eWheelsAnalysis);
            IsPathChecked = style.HasFlag(EAnalysisType.eAxisAnalysis);
            IsHatchChecked = style.HasFlag(EAnalysisType.eHatchAnalysis);
            IsWheelsoutLineChecked = true;
            Start = style.HasFlag(_startStyle);
            End = style.HasFlag(_endStyle);
            DirectionChanges = style.HasFlag(EAnalysisType.ePathVehicleTracesDirchangeAnalysis);
        }

        public IColorIndex AxleTracesColor { get; set; }
        public string AxleTracesLineType { get; set; }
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

        protected void ToZenvaNex(ZenvaNexAnalysisSettings settings)
        {
            settings.VehicleColor = VehicleColor.ColorId;
            settings.EnvelopeColor = EnvelopColor.ColorId;
            settings.RouteColor = PathColor.ColorId;
            settings.AxlesTracesColor = AxleTracesColor.ColorId;
            settings.HatchColor = HatchColor.ColorId;
            settings.HatchTranparency = HatchTransparency;
            settings.HatchPattern = HatchPattern;
            settings.EnvelopLineType = EnvelopLineType;
            settings.PathLineType = PathLineType;
            settings.WheelsOutlineLineType = WheelsOutlineLineType;
            settings.AxleTracesLineType = AxleTracesLineType;

            EAnalysisType style = (EAnalysisType)settings.GraphicsStyle;
            style = SetStyle(style, EAnalysisType.eEnvelopeAnalysis, IsEnvelopChecked);
            style = SetStyle(style, EAnalysisType.eWheelsAnalysis, IsAxlesTracesChecked);
            style = SetStyle(style, EAnalysisType.eAxisAnalysis, IsPathChecked);
            style = SetStyle(style, EAnalysisType.eHatchAnalysis, IsHatchChecked);
            style = SetStyle(style, _startStyle, Start);
            style = SetStyle(style, _endStyle, End);
            style = SetStyle(style, EAnalysisType.ePathVehicleTracesDirchangeAnalysis, DirectionChanges);
            settings.GraphicsStyle = (int)style;
        }

        private static EAnalysisType SetStyle(EAnalysisType style, EAnalysisType bit, bool isSet)
        {
            return isSet ? style | bit : style & ~bit;
        }
    }
}
