/*
 * Maps a vehicle or trailer type string to one of the shared drawing brushes for its side or top
 * view and returns it frozen. Both lookups compare the string against the type-name fields in
 * order and return null when none match. Unless dimensions are asked for, the chosen brush goes
 * through RemoveDimesions. That method works on a clone, so the shared resource stays complete and
 * only the copy is trimmed. Every non-null brush handed back is frozen, so callers cannot change
 * it.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Mitero.UIContext.Enums;
using Mitero.WPF.Assets;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

internal static class VehicleUnitHelper
{
    /// <summary>
    /// Returns the side-view brush for vehicleType, or null for an unknown or null type. Example:
    /// Bus with withDimention false selects db_Bus_Side. RemoveDimesions returns a clone without
    /// the dimension drawings, and that clone is frozen. With withDimention true, the shared
    /// db_Bus_Side itself is frozen and returned.
    /// </summary>
    public static DrawingBrush GetVehicleSideView(string vehicleType, bool withDimention = false)
    {
        // Each arm uses a when guard with string ==, which compares ordinally and is
        // case-sensitive, so a name that differs only in case falls through to null. Trailer and
        // vehicle names are checked in one chain, and the first match wins.
        var result = vehicleType switch
        {
            _ when vehicleType == TrailerTypeName.ArticulatedTrailer        => ResourceValues.DrawingBrushs.db_ArticulatedTrailer_Side,
            _ when vehicleType == TrailerTypeName.ArticulatedTrailerMiddle  => ResourceValues.DrawingBrushs.db_ArticulatedTrailer_Middle_Side,
            _ when vehicleType == TrailerTypeName.BasicTrailer              => ResourceValues.DrawingBrushs.db_BasicTrailer_Side,
            _ when vehicleType == TrailerTypeName.SemiTrailer               => ResourceValues.DrawingBrushs.db_SemiTrailer_Side,
            _ when vehicleType == TrailerTypeName.DrawbarTrailer            => ResourceValues.DrawingBrushs.db_DrawBar_Side,
            _ when vehicleType == VehicleTypeName.ArticulatedBus            => ResourceValues.DrawingBrushs.db_ArticulatedBus_Side,
            _ when vehicleType == VehicleTypeName.Bus                       => ResourceValues.DrawingBrushs.db_Bus_Side,
            _ when vehicleType == VehicleTypeName.DoubleDeckerBus           => ResourceValues.DrawingBrushs.db_BusDoubleDecker_Side,
            _ when vehicleType == VehicleTypeName.CamperVan                 => ResourceValues.DrawingBrushs.db_CamperVan_Side,
            _ when vehicleType == VehicleTypeName.Crossover                 => ResourceValues.DrawingBrushs.db_CrossOverPassanger_Side,
            _ when vehicleType == VehicleTypeName.FIRETRUCKLARGE            => ResourceValues.DrawingBrushs.db_FIRETRUCKLARGE_Side,
            _ when vehicleType == VehicleTypeName.FireTruckSmall            => ResourceValues.DrawingBrushs.db_FireTruckSmall_Side,
            _ when vehicleType == VehicleTypeName.Forklift                  => ResourceValues.DrawingBrushs.db_forkLift_Side,
            _ when vehicleType == VehicleTypeName.GarbageTruckLarge         => ResourceValues.DrawingBrushs.db_GarbageLarge_Side,
            _ when vehicleType == VehicleTypeName.GarbageTruckSmall         => ResourceValues.DrawingBrushs.db_GarbageSmall_Side,
            _ when vehicleType == VehicleTypeName.Micro                     => ResourceValues.DrawingBrushs.db_Minicar_Side,
            _ when vehicleType == VehicleTypeName.VanMini                   => ResourceValues.DrawingBrushs.db_MiniVan_Side,
            _ when vehicleType == VehicleTypeName.Van                       => ResourceValues.DrawingBrushs.db_Van_Side,
            _ when vehicleType == VehicleTypeName.Tractor                   => ResourceValues.DrawingBrushs.db_Tractor_Side,
            _ when vehicleType == VehicleTypeName.TruckLarge                => ResourceValues.DrawingBrushs.db_TruckLarge_Side,
            _ when vehicleType == VehicleTypeName.TruckMedium               => ResourceValues.DrawingBrushs.db_TruckMedium_Side,
            _ when vehicleType == VehicleTypeName.TruckMini                 => ResourceValues.DrawingBrushs.db_TruckMini_Side,
            _ when vehicleType == VehicleTypeName.PassengerCar              => ResourceValues.DrawingBrushs.db_PassangerCar_Side,
            _ when vehicleType == VehicleTypeName.SemitrailerTruck          => ResourceValues.DrawingBrushs.db_SemiTrailerTruck_Side,
            _                                                               => null
        };

        // Null means no type matched; it is passed back as is, since neither trimming nor freezing
        // applies to it.
        if(result != null)
        {
            if(!withDimention)
            {
                // Reassigned because RemoveDimesions returns a new clone, which leaves the shared
                // brush intact for callers that ask for dimensions.
                result = result.RemoveDimesions();
            }

            // A shared brush already returned with dimensions is frozen, so the check skips it.
            // Freezing makes the brush read-only, which lets WPF share it without tracking
            // changes.
            if(!result.IsFrozen)
            {
                result.Freeze();
            }
        }

        return result;
    }

    /// <summary>
    /// Same lookup, trimming and freezing as GetVehicleSideView, but against the top-view brushes
    /// for the same set of type names.
    /// </summary>
    public static DrawingBrush GetVehicleTopView(string vehicleType, bool withDimention = false)
    {
        var result = vehicleType switch
        {
            _ when vehicleType == TrailerTypeName.ArticulatedTrailer        => ResourceValues.DrawingBrushs.db_ArticulatedTrailer_Top,
            _ when vehicleType == TrailerTypeName.ArticulatedTrailerMiddle  => ResourceValues.DrawingBrushs.db_ArticulatedTrailer_Middle_Top,
            _ when vehicleType == TrailerTypeName.DrawbarTrailer            => ResourceValues.DrawingBrushs.db_DrawBar_Top,
            _ when vehicleType == TrailerTypeName.SemiTrailer               => ResourceValues.DrawingBrushs.db_SemiTrailer_Top,
            _ when vehicleType == TrailerTypeName.BasicTrailer              => ResourceValues.DrawingBrushs.db_BasicTrailer_Top,
            _ when vehicleType == VehicleTypeName.ArticulatedBus            => ResourceValues.DrawingBrushs.db_ArticulatedBus_Top,
            _ when vehicleType == VehicleTypeName.Bus                       => ResourceValues.DrawingBrushs.db_Bus_Top,
            _ when vehicleType == VehicleTypeName.DoubleDeckerBus           => ResourceValues.DrawingBrushs.db_BusDoubleDecker_Top,
            _ when vehicleType == VehicleTypeName.CamperVan                 => ResourceValues.DrawingBrushs.db_CamperVan_Top,
            _ when vehicleType == VehicleTypeName.Crossover                 => ResourceValues.DrawingBrushs.db_CrossOver_Top,
            _ when vehicleType == VehicleTypeName.FIRETRUCKLARGE            => ResourceValues.DrawingBrushs.db_FIRETRUCKLARGE_Top,
            _ when vehicleType == VehicleTypeName.FireTruckSmall            => ResourceValues.DrawingBrushs.db_FireTruckSmall_Top,
            _ when vehicleType == VehicleTypeName.Forklift                  => ResourceValues.DrawingBrushs.db_forkLift_Top,
            _ when vehicleType == VehicleTypeName.GarbageTruckLarge         => ResourceValues.DrawingBrushs.db_GarbageTruckLarge_Top,
            _ when vehicleType == VehicleTypeName.GarbageTruckSmall         => ResourceValues.DrawingBrushs.db_GarbageSmall_Top,
            _ when vehicleType == VehicleTypeName.Micro                     => ResourceValues.DrawingBrushs.db_minicar_Top,
            _ when vehicleType == VehicleTypeName.VanMini                   => ResourceValues.DrawingBrushs.db_MiniVan_Top,
            _ when vehicleType == VehicleTypeName.Van                       => ResourceValues.DrawingBrushs.db_Van_Top,
            _ when vehicleType == VehicleTypeName.Tractor                   => ResourceValues.DrawingBrushs.db_Tractor_Top,
            _ when vehicleType == VehicleTypeName.TruckLarge                => ResourceValues.DrawingBrushs.db_TruckLarge_Top,
            _ when vehicleType == VehicleTypeName.TruckMedium               => ResourceValues.DrawingBrushs.db_TruckMedium_Top,
            _ when vehicleType == VehicleTypeName.TruckMini                 => ResourceValues.DrawingBrushs.db_TruckMedium_Top,
            _ when vehicleType == VehicleTypeName.PassengerCar              => ResourceValues.DrawingBrushs.db_PassangerCar_Top,
            _ when vehicleType == VehicleTypeName.SemitrailerTruck          => ResourceValues.DrawingBrushs.db_SemiTrailerTruck_Top,
            _                                                               => null
        };

        if(result != null)
        {
            if(!withDimention)
            {
                result = result.RemoveDimesions();
            }

            if(!result.IsFrozen)
            {
                result.Freeze();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a copy of the brush with its clip geometry cleared and the dimension drawings taken
    /// out. It expects the brush's Drawing to be a DrawingGroup; any other drawing type makes the
    /// cast throw InvalidCastException. Only direct children of that group are examined, so
    /// matching drawings nested in inner groups stay.
    /// </summary>
    public static DrawingBrush RemoveDimesions(this DrawingBrush result)
    {
        // Clone gives a modifiable deep copy, so the edits below never touch the shared resource,
        // even when that resource is frozen.
        result = result?.Clone();
        var group = (DrawingGroup)result.Drawing;
        // Clearing the clip lets what remains of the drawing show in full instead of being cut to
        // the clip geometry.
        group.ClipGeometry = null;
        // A child counts as a dimension drawing when its brush's string form, lowercased, equals
        // this color string. Children without a brush are kept, because the null-conditional gives
        // null. ToList copies the matches first, since removing from Children while enumerating it
        // would throw.
        var demesions = group.Children.OfType<GeometryDrawing>()
                             .Where(o => o.Brush?.ToString().ToLower() == "#ff898786")
                             .ToList();

        foreach(var item in demesions)
        {
            group.Children.Remove(item);
        }

        return result;
    }
}
