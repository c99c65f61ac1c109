using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle body settings model.
    /// </summary>
    public interface IVehicleBodyData:
        ISettingsData,
        IModel,
        IamCloned,
        IWindowHandler
    {
        /// <summary>
        /// Block cabin length.
        /// </summary>
        double CabinLength { get; set; }

        /// <summary>
        /// Block cargo section length.
        /// </summary>
        double CargoSectionLength { get; set; }

        /// <summary>
        /// Block chasis width.
        /// </summary>
        double ChassisWidth { get; set; }

        /// <summary>
        /// Block front overhang.
        /// </summary>
        double FrontOverHang { get; set; }

        /// <summary>
        /// Block ground clearanse.
        /// </summary>
        double GroundClearance { get; set; }

        /// <summary>
        /// Block height.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Block length.
        /// </summary>
        double Length { get; set; }

        /// <summary>
        /// Block body style type. ( Plan or vertical)
        /// </summary>
        string PlanStyle { get; set; }

        /// <summary>
        /// In case of trailer.
        /// </summary>
        ulong TrailerSettingsId { get; set; }

        /// <summary>
        /// Vertical body style blank type. ( generated or user defined.
        /// </summary>
        string VerticalStyle { get; set; }

        /// <summary>
        /// Distance between axeles.
        /// </summary>
        double Wheelbase { get; set; }

        /// <summary>
        /// Block width.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Applies the chosen plan style across the given units; returns whether it succeeded.
        /// </summary>
        bool SetPlanStyleAction(ISettingsContextModel[] settingsContextModel);

        /// <summary>
        /// Applies the chosen vertical style across the given units; returns whether it succeeded.
        /// </summary>
        bool SetVerticalStyleAction(ISettingsContextModel[] settingsContextModel);
    }
}
