/*
 * Maps vehicle and trailer type names to side-view and top-view drawing brushes from shared
 * resources. Both lookups return null for unknown names. Otherwise they may strip some drawings
 * through RemoveDimesions, which works on a clone, and they freeze the brush before returning it.
 * Freezing makes the brush read-only and usable from other threads, so callers must clone it
 * before changing it.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews
{
    using System.Linq;
    using System.Windows.Media;
    using Mitero.UIContext.Enums;
    using Mitero.WPF.Assets.ResourceValues;

    /// <summary>
    /// <see cref="VehicleUnitHelper"/>
    /// </summary>
    internal static class VehicleUnitHelper
    {
        /// <summary>
        /// Without withDimention the result is a modified clone, so the shared resource stays
        /// untouched; with it, the shared resource itself is returned and frozen in place.
        /// </summary>
        public static DrawingBrush GetVehicleSideView(string vehicleType, bool withDimention = false)
        {
            // The switch matches the name exactly and is case-sensitive against the trailer and
            // vehicle name constants; any other string, including null, yields null.
            DrawingBrush result = vehicleType switch
            {
                TrailerTypeName.ArticulatedTrailer => DrawingBrushs.db_ArticulatedTrailer_Side,
                TrailerTypeName.ArticulatedTrailerMiddle => DrawingBrushs.db_ArticulatedTrailer_Middle_Side,
                TrailerTypeName.BasicTrailer => DrawingBrushs.db_BasicTrailer_Side,
                TrailerTypeName.SemiTrailer => DrawingBrushs.db_SemiTrailer_Side,
                TrailerTypeName.DrawbarTrailer => DrawingBrushs.db_DrawBar_Side,
                VehicleTypeName.ArticulatedBus => DrawingBrushs.db_ArticulatedBus_Side,
                VehicleTypeName.Bus => DrawingBrushs.db_Bus_Side,
                VehicleTypeName.DoubleDeckerBus => DrawingBrushs.db_BusDoubleDecker_Side,
                VehicleTypeName.CamperVan => DrawingBrushs.db_CamperVan_Side,
                VehicleTypeName.Crossover => DrawingBrushs.db_CrossOverPassanger_Side,
                VehicleTypeName.FIRETRUCKLARGE => DrawingBrushs.db_FIRETRUCKLARGE_Side,
                VehicleTypeName.FireTruckSmall => DrawingBrushs.db_FireTruckSmall_Side,
                VehicleTypeName.Forklift => DrawingBrushs.db_forkLift_Side,
                VehicleTypeName.GarbageTruckLarge => DrawingBrushs.db_GarbageLarge_Side,
                VehicleTypeName.GarbageTruckSmall => DrawingBrushs.db_GarbageSmall_Side,
                VehicleTypeName.Micro => DrawingBrushs.db_Minicar_Side,
                VehicleTypeName.VanMini => DrawingBrushs.db_MiniVan_Side,
                VehicleTypeName.Van => DrawingBrushs.db_Van_Side,
                VehicleTypeName.Tractor => DrawingBrushs.db_Tractor_Side,
                VehicleTypeName.TruckLarge => DrawingBrushs.db_TruckLarge_Side,
                VehicleTypeName.TruckMedium => DrawingBrushs.db_TruckMedium_Side,
                VehicleTypeName.TruckMini => DrawingBrushs.db_TruckMini_Side,
                VehicleTypeName.PassengerCar => DrawingBrushs.db_PassangerCar_Side,
                VehicleTypeName.SemitrailerTruck => DrawingBrushs.db_SemiTrailerTruck_Side,
                _ => null,
            };

            // A null result skips all post-processing and is returned as null.
            if (result is not null)
            {
                if (!withDimention)
                {
                    // RemoveDimesions returns a clone, so result now points at a new brush and no
                    // longer at the resource.
                    result = result.RemoveDimesions();
                }

                // A frozen brush would throw on Freeze only if it were not freezable; checking
                // IsFrozen avoids freezing twice and leaves already-frozen resources as they are.
                if (!result.IsFrozen)
                {
                    result.Freeze();
                }
            }

            return result;
        }

        /// <summary>
        /// Works like GetVehicleSideView but picks from the top-view resources.
        /// </summary>
        public static DrawingBrush GetVehicleTopView(string vehicleType, bool withDimention = false)
        {
            // Same name constants as the side view, each mapped to its top-view resource;
            // unmatched names give null.
            DrawingBrush result = vehicleType switch
            {
                TrailerTypeName.ArticulatedTrailer => DrawingBrushs.db_ArticulatedTrailer_Top,
                TrailerTypeName.ArticulatedTrailerMiddle => DrawingBrushs.db_ArticulatedTrailer_Middle_Top,
                TrailerTypeName.DrawbarTrailer => DrawingBrushs.db_DrawBar_Top,
                TrailerTypeName.SemiTrailer => DrawingBrushs.db_SemiTrailer_Top,
                TrailerTypeName.BasicTrailer => DrawingBrushs.db_BasicTrailer_Top,
                VehicleTypeName.ArticulatedBus => DrawingBrushs.db_ArticulatedBus_Top,
                VehicleTypeName.Bus => DrawingBrushs.db_Bus_Top,
                VehicleTypeName.DoubleDeckerBus => DrawingBrushs.db_BusDoubleDecker_Top,
                VehicleTypeName.CamperVan => DrawingBrushs.db_CamperVan_Top,
                VehicleTypeName.Crossover => DrawingBrushs.db_CrossOver_Top,
                VehicleTypeName.FIRETRUCKLARGE => DrawingBrushs.db_FIRETRUCKLARGE_Top,
                VehicleTypeName.FireTruckSmall => DrawingBrushs.db_FireTruckSmall_Top,
                VehicleTypeName.Forklift => DrawingBrushs.db_forkLift_Top,
                VehicleTypeName.GarbageTruckLarge => DrawingBrushs.db_GarbageTruckLarge_Top,
                VehicleTypeName.GarbageTruckSmall => DrawingBrushs.db_GarbageSmall_Top,
                VehicleTypeName.Micro => DrawingBrushs.db_minicar_Top,
                VehicleTypeName.VanMini => DrawingBrushs.db_MiniVan_Top,
                VehicleTypeName.Van => DrawingBrushs.db_Van_Top,
                VehicleTypeName.Tractor => DrawingBrushs.db_Tractor_Top,
                VehicleTypeName.TruckLarge => DrawingBrushs.db_TruckLarge_Top,
                VehicleTypeName.TruckMedium => DrawingBrushs.db_TruckMedium_Top,
                VehicleTypeName.TruckMini => DrawingBrushs.db_TruckMedium_Top,
                VehicleTypeName.PassengerCar => DrawingBrushs.db_PassangerCar_Top,
                VehicleTypeName.SemitrailerTruck => DrawingBrushs.db_SemiTrailerTruck_Top,
                _ => null,
            };

            // Post-processing is the same as in GetVehicleSideView: clone and strip unless
            // withDimention, then freeze.
            if (result is not null)
            {
                if (!withDimention)
                {
                    result = result.RemoveDimesions();
                }

                if (!result.IsFrozen)
                {
                    result.Freeze();
                }
            }

            return result;
        }

        /// <summary>
        /// Clones the brush, clears the clip on its top-level drawing group and removes that
        /// group's direct GeometryDrawing children whose brush string equals the fixed color value
        /// below; nested groups are not searched.
        /// </summary>
        public static DrawingBrush RemoveDimesions(this DrawingBrush result)
        {
            // Cloning first keeps the caller's brush, which may be a frozen shared resource,
            // unchanged, because a clone of a frozen brush is not frozen.
            result = result?.Clone();

            // The cast requires the brush's Drawing to be a DrawingGroup; any other drawing type
            // throws InvalidCastException.
            DrawingGroup drawingGroup = (DrawingGroup)result.Drawing;
            drawingGroup.ClipGeometry = null;

            // ToLower makes the comparison ignore the case of the color string. ToList takes a
            // snapshot, because removing from Children while enumerating it would throw.
            var rm = drawingGroup.Children.OfType<GeometryDrawing>()
                .Where(o => o.Brush?.ToString().ToLower() == "#ff898786").ToList();

            foreach (var geoDrawings in rm)
            {
                drawingGroup.Children.Remove(geoDrawings);
            }

            return result;
        }
    }
}
