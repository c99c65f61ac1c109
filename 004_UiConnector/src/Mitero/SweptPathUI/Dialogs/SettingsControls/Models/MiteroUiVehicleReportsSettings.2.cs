/*
 * Converts a vehicle profile's report settings to and from an editable UI model. The constructor
 * reads the text and dimension colors and sizes, and splits the ProfileStyle bit mask into four
 * booleans. ToZenvaNex writes the values back into the supplied profile and rebuilds the mask from
 * those booleans.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models;

internal class MiteroUiVehicleReportsSettings : MiteroUiContextBase, IVehicleReportsSettings
{
    /// <summary>
    /// Four distinct single bits of ProfileStyle, one per report section, so the sections can be
    /// combined freely.
    /// </summary>
    private const int GeneralDataStyle = 1;
    private const int AxleDataStyle = 2;
    private const int SteeringDataStyle = 4;
    private const int CouplingsDataStyle = 8;

    public MiteroUiVehicleReportsSettings(ZenvaNexVehicleProfile settings)
    {
        DimensionsColor = new MiteroUiColorIndex(settings.DimTextColor);
        TextColor = new MiteroUiColorIndex(settings.TextColor);

        TextHeight = settings.TextSize;
        DimensionHeight = settings.DimTextSize;

        // For example, ProfileStyle 5 (1 + 4) turns on general and steering data and leaves axle
        // and couplings data off.
        ShowGeneralData = (settings.ProfileStyle & GeneralDataStyle) == GeneralDataStyle;
        ShowAxleData = (settings.ProfileStyle & AxleDataStyle) == AxleDataStyle;
        ShowSteeringData = (settings.ProfileStyle & SteeringDataStyle) == SteeringDataStyle;
        ShowCouplingsData = (settings.ProfileStyle & CouplingsDataStyle) == CouplingsDataStyle;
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

        // The mask is reset to zero before the bits are rebuilt, so any bit outside these four is
        // dropped on write; general plus couplings gives 1 | 8 = 9.
        settings.ProfileStyle = 0;
        if (ShowGeneralData) settings.ProfileStyle |= GeneralDataStyle;
        if (ShowAxleData) settings.ProfileStyle |= AxleDataStyle;
        if (ShowSteeringData) settings.ProfileStyle |= SteeringDataStyle;
        if (ShowCouplingsData) settings.ProfileStyle |= CouplingsDataStyle;
    }
}
