/*
 * Holds the body dimensions and outlines of a vehicle or trailer, read from a managed vehicle and
 * changed by the user. The constructor copies the dimensions and the user-drawn horizontal (plan)
 * and vertical outlines. It sets each style to USERDEFINED or GENERATEDDATA depending on whether
 * that outline has points. SetPlanStyleAction and SetVerticalStyleAction get a window handle
 * through GetWindowHandle and build a cloned vehicle from the current settings and stored
 * outlines. The user then draws a new outline in the active drawing. The outlines kept in the
 * fields are applied to every later clone.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoTix;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiVehicleBodyData : MiteroUiVehicleSettingsBaseContext, IVehicleBodyData
    {
        /// <summary>
        /// Plan outline points; null or empty means no user-drawn plan outline.
        /// </summary>
        internal List<Point3d> _kbHBody;
        internal List<Point3d> _kbVBody;
        /// <summary>
        /// The library service builds the clone from all settings models, using the index of this
        /// body's model, and reports the units through isImperial. Only stored outlines that have
        /// points are put on the clone, so an empty outline leaves the clone's own body in place.
        /// </summary>
        private MiteroVehicleMgd UpdatedClonedLibServiceVehicle(ISettingsContextModel[] settingsContextModels, out bool isImperial, int indexToCheck)
        {
            MiteroVehicleMgd librkm  = ((MiteroUiLibraryService)LibService).CreateClonedLibServiceVehicle(this, out isImperial, settingsContextModels, indexToCheck);

            if (_kbHBody != null && _kbHBody.Count > 0)
                librkm.setUserDefinedBody(ESweptPathType.eHorizontalSweptPath, _kbHBody);
            if (_kbVBody != null && _kbVBody.Count > 0)
                librkm.setUserDefinedBody(ESweptPathType.eVerticalSweptPath, _kbVBody);

            return librkm;
        }
        public MiteroUiVehicleBodyData()
        {
            VerticalStyle = string.Empty;
            PlanStyle = string.Empty;
            VehicleId = 0;
            Wheelbase = 0;
            FrontOverHang = 0;
            Length = 0;
            Width = 0;
            Height = 0;
            GroundClearance = 0;
            CabinLength = 0;
            ChassisWidth = 0;
        }
        public MiteroUiVehicleBodyData(MiteroVehicleMgd kbVehicleMgd)
        {
            CabinLength = kbVehicleMgd.bodyCabinLength();
            ChassisWidth = kbVehicleMgd.bodyChassisWidth();
            VehicleId = kbVehicleMgd.id();
            GroundClearance = kbVehicleMgd.bodyMinGroundOffset();
            Height = kbVehicleMgd.bodyMaxHeight();
            Length = kbVehicleMgd.length(false);
            // Holds the largest front axle offset. Starting at MinValue lets any real offset win,
            // and the value stays at MinValue when there are no front axles. Example: offsets 1.2
            // and 2.5 give 2.5.
            double frontAxleTotalOffset = double.MinValue;
            if (kbVehicleMgd.frontAxles() != null)
            {
                for (int i = 0; i < kbVehicleMgd.frontAxles().axlesCount(); i++)
                {
                    frontAxleTotalOffset = Math.Max(frontAxleTotalOffset, kbVehicleMgd.frontAxles().axleAt(i).offset());
                }
            }
            // With no front axles the offset becomes 0, so FrontOverHang is then just
            // frontOverhang().
            if (frontAxleTotalOffset == double.MinValue)
            {
                frontAxleTotalOffset = 0;
            }
            FrontOverHang = kbVehicleMgd.frontOverhang() - frontAxleTotalOffset;
            _kbHBody = kbVehicleMgd.userDefinedBody(ESweptPathType.eHorizontalSweptPath);
            _kbVBody = kbVehicleMgd.userDefinedBody(ESweptPathType.eVerticalSweptPath);
            // The style follows the outline: an empty outline means generated data, any points
            // mean user-defined.
            if (_kbHBody.Count == 0)
                PlanStyle = BodyStyle.GENERATEDDATA;
            else
                PlanStyle = BodyStyle.USERDEFINED;
            if (_kbVBody.Count == 0)
                VerticalStyle = BodyStyle.GENERATEDDATA;
            else
                VerticalStyle = BodyStyle.USERDEFINED;
            Wheelbase = kbVehicleMgd.innerWheelbase();
            Width = kbVehicleMgd.width();
            // For a truck tractor, CabinLength becomes the length minus the cabin length. Example:
            // Length 6 and bodyCabinLength 2 give 4.
            if (kbVehicleMgd.type() == EVehicleType.eTractor)
            {
                CabinLength = Length - kbVehicleMgd.bodyCabinLength();
            }
            // Example: length 10, front overhang 1.5 and offset 0 give a CargoSectionLength of
            // 11.5.
            CargoSectionLength = kbVehicleMgd.length(false) + kbVehicleMgd.frontOverhang() + frontAxleTotalOffset;
        }
        public ulong VehicleId { get; set; }
        /// <summary>
        /// The handler must set NewValue to the parent window handle. It is invoked without a null
        /// check, so a subscriber must be attached before either Set*Action method is called.
        /// </summary>
        public event EventHandler<AddValueChangedArgs> GetWindowHandle;
        public double CabinLength { get; set; }

        public double ChassisWidth { get; set; }

        public double FrontOverHang { get; set; }

        public double GroundClearance { get; set; }

        public double Height { get; set; }

        public double Length { get; set; }

        public string PlanStyle { get; set; }

        public string VerticalStyle { get; set; }

        public double Wheelbase { get; set; }

        public double Width { get; set; }
        public double CargoSectionLength { get; set; }


        public override void Remove()
        {
            LibService.RemoveVehicleBody(Id);
        }
        /// <summary>
        /// The index is the position of the settings model whose body Id equals this Id; First
        /// throws if no such model exists. The plan outline is drawn inside StartUserInteraction
        /// for the given window. It returns false when the drawing yields no points.
        /// </summary>
        public bool SetPlanStyleAction(ISettingsContextModel[] settingsContextModels)
        {
            var args = new AddValueChangedArgs(IntPtr.Zero);
            GetWindowHandle.Invoke(this, args);
            Document document = Application.DocumentManager.MdiActiveDocument;
            int vehicleSettingsIndexToCheck = settingsContextModels.ToList().IndexOf(settingsContextModels.First(o => o.VehicleBodyData.Id == Id));

            using (document?.Editor.StartUserInteraction((IntPtr)args.NewValue))
            {
                bool isImperial;
                var kbVehicleMgd = UpdatedClonedLibServiceVehicle(settingsContextModels, out isImperial, vehicleSettingsIndexToCheck);
                // The false flag asks for the plan outline. The result replaces _kbHBody even when
                // it is empty, so an empty drawing also clears the stored outline.
                _kbHBody = MiteroCommands.CreateVehicleBody(document, kbVehicleMgd, isImperial ? ELibraryUnits.eImperial : ELibraryUnits.eMetric, false);
                if (_kbHBody.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }
        public bool SetVerticalStyleAction(ISettingsContextModel[] settingsContextModels)
        {
            var args = new AddValueChangedArgs(IntPtr.Zero);
            GetWindowHandle.Invoke(this, args);
            Document document = Application.DocumentManager.MdiActiveDocument;
            int vehicleSettingsIndexToCheck = settingsContextModels.ToList().IndexOf(settingsContextModels.First(o => o.VehicleBodyData.Id == Id));

            using (document?.Editor.StartUserInteraction((IntPtr)args.NewValue))
            {
                bool isImperial;
                var kbVehicleMgd = UpdatedClonedLibServiceVehicle(settingsContextModels, out isImperial, vehicleSettingsIndexToCheck);
                // The true flag asks for the vertical outline. As with the plan outline, an empty
                // result replaces _kbVBody and leads to false.
                _kbVBody = MiteroCommands.CreateVehicleBody(document, kbVehicleMgd, isImperial ? ELibraryUnits.eImperial : ELibraryUnits.eMetric, true);
                if (_kbVBody.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
