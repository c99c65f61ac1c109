/*
 * Cloneable settings for vehicle reports: four flags choose which data sections appear (axle,
 * couplings, general, steering), and text and dimensions each get a height and a color index.
 */
using Mitero.Shared;
using Mitero.UIContext.IServices;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle report settings model.
    /// </summary>
    public interface IVehicleReportsSettings:
        IamCloned,
        IModel
    {
        double DimensionHeight { get; set; }

        IColorIndex DimensionsColor { get; set; }

        bool ShowAxleData { get; set; }

        bool ShowCouplingsData { get; set; }

        bool ShowGeneralData { get; set; }

        bool ShowSteeringData { get; set; }

        IColorIndex TextColor { get; set; }

        double TextHeight { get; set; }
    }
}
