/*
 * Maps the vehicle profile's report text settings and ProfileStyle flags to UI properties and
 * back: colours go through MiteroUiColorIndex and ColorId, sizes copy one to one, and four flags
 * each test one ReportsGraphicsStyle bit.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    class MiteroUiVehicleReportsSettings : MiteroUiContextBase, IVehicleReportsSettings
    {
        public MiteroUiVehicleReportsSettings(ZenvaNexVehicleProfile settings)
        {
            DimensionsColor = new MiteroUiColorIndex(settings.DimTextColor);
            TextColor = new MiteroUiColorIndex(settings.TextColor);
            TextHeight = settings.TextSize;
            DimensionHeight = settings.DimTextSize;
            // Each Show flag is true when its bit is set, whatever other bits hold, so a style
            // with General and Axle set shows those two and hides Steering and Couplings.
            ShowGeneralData = (settings.ProfileStyle & VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_General) != 0;
            ShowAxleData = (settings.ProfileStyle & VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_Axle) != 0;
            ShowSteeringData = (settings.ProfileStyle & VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_Steering) != 0;
            ShowCouplingsData = (settings.ProfileStyle & VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_Coupling) != 0;
        }
        public double DimensionHeight { get; set; }
        public IColorIndex DimensionsColor { get; set; }
        public bool ShowAxleData { get; set; }
        public bool ShowCouplingsData { get; set; }
        public bool ShowGeneralData { get; set; }
        public bool ShowSteeringData { get; set; }
        public IColorIndex TextColor { get; set; }
        public double TextHeight { get; set; }

        public void ToZenvaNex(ZenvaNexVehicleProfile settings)
        {
            settings.DimTextColor = DimensionsColor.ColorId;
            settings.TextColor = TextColor.ColorId;
            settings.TextSize = TextHeight;
            settings.DimTextSize = DimensionHeight;
            // ProfileStyle is rebuilt from None rather than edited, so no bit besides these four
            // survives a round trip; checking General and Coupling gives exactly those two bits.
            settings.ProfileStyle = VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_None;
            if (ShowGeneralData) settings.ProfileStyle |= VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_General;
            if (ShowAxleData) settings.ProfileStyle |= VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_Axle;
            if (ShowSteeringData) settings.ProfileStyle |= VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_Steering;
            if (ShowCouplingsData) settings.ProfileStyle |= VelvoTix.ReportsGraphicsStyle.ReportsGraphicsStyle_Coupling;
        }
    }
}
