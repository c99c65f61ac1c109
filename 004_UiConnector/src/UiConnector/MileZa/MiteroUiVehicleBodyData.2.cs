/*
 * Holds a vehicle body's dimensions and plan and vertical outlines for the UI. The outlines are
 * read from a managed library vehicle or drawn interactively in the active drawing. The drawing
 * actions raise GetWindowHandle to get a window handle, clone the library vehicle with the current
 * settings, and store the outline that MiteroCommands.CreateVehicleBody returns.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using VelvoTix;
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.Geometry;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{

    internal class MiteroUiVehicleBodyData : MiteroUiVehicleSettingsBaseContext, IVehicleBodyData
    {
        /// <summary>
        /// Plan (horizontal) and vertical user-defined outlines; an empty list means the outline is
        /// generated.
        /// </summary>
        internal List<Point3d> _kbHBody= null;
        internal List<Point3d> _kbVBody = null; 

        /// <summary>
        /// Defaults for a body with no stored data: zero sizes and empty styles, with no outlines.
        /// </summary>
        public MiteroUiVehicleBodyData()
        {
            this.VerticalStyle = string.Empty;
            this.PlanStyle = string.Empty;
            this.VehicleId = 0;
            this.Wheelbase = 0;
            this.FrontOverHang = 0;
            this.Length = 0;
            this.Width = 0;
            this.Height = 0;
            this.GroundClearance = 0;
            this.CabinLength = 0;
            this.ChassisWidth = 0;
        }


        public MiteroUiVehicleBodyData(MiteroVehicleMgd kbVehicleMgd)
        {
            this.CabinLength = kbVehicleMgd.bodyCabinLength();
            this.ChassisWidth = kbVehicleMgd.bodyChassisWidth();
            this.VehicleId = kbVehicleMgd.id();
            this.GroundClearance = kbVehicleMgd.bodyMinGroundOffset();
            this.Height = kbVehicleMgd.bodyMaxHeight(); 
            this.Length = kbVehicleMgd.length(false);
            // Starts at Double.MinValue so the first axle offset always wins; it is reset to 0
            // when there are no front axles. Example: offsets 0 and 0.5 give 0.5.
            double maxAxleOffset = Double.MinValue;
            if (kbVehicleMgd.frontAxles() != null)
            {
                for (int i = 0; i < kbVehicleMgd.frontAxles().axlesCount(); i++)
                    maxAxleOffset = Math.Max(maxAxleOffset, kbVehicleMgd.frontAxles().axleAt(i).offset());
            }
            if (maxAxleOffset == Double.MinValue) maxAxleOffset = 0;

            // With frontOverhang 1.2 and a largest front axle offset of 0.5, FrontOverHang becomes
            // 0.7.
            this.FrontOverHang = kbVehicleMgd.frontOverhang() - maxAxleOffset;
            this._kbHBody = kbVehicleMgd.userDefinedBody(ESweptPathType.eHorizontalSwept);
            this._kbVBody = kbVehicleMgd.userDefinedBody(ESweptPathType.eVerticalSwept);

            // Each style follows from whether an outline was returned: empty means generated data,
            // otherwise user-defined.
            if (this._kbHBody.Count == 0)
                this.PlanStyle = BodyStyle.GENERATEDDATA;
            else
                this.PlanStyle = BodyStyle.USERDEFINED;

            if (this._kbVBody.Count == 0)
                this.VerticalStyle = BodyStyle.GENERATEDDATA;
            else
                this.VerticalStyle = BodyStyle.USERDEFINED;

            this.Wheelbase = kbVehicleMgd.innerWheelbase();
            this.Width = kbVehicleMgd.width();

            // For lorries, CabinLength is overwritten with Length minus the body cabin length,
            // e.g. 10 − 2.5 = 7.5.
            if (kbVehicleMgd.type() == EVehicleType.eLorry)
            {
                this.CabinLength = this.Length - kbVehicleMgd.bodyCabinLength();
            }

            // Example: length 10, frontOverhang 1.2 and max offset 0.5 give 11.7.
            CargoSectionLength = kbVehicleMgd.length(false) + kbVehicleMgd.frontOverhang() + maxAxleOffset;
        }

        /// <summary>
        /// Raised by both style actions to get the window handle for user interaction; a handler
        /// must be attached, since the event is invoked without a null check.
        /// </summary>
        public event EventHandler<AddValueChangedArgs> GetWindowHandle;

        public ulong VehicleId { get; set; }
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

        /// <summary>
        /// Builds the clone from this body and the given models, then copies any stored outlines
        /// onto it. Empty or null lists are skipped, so the clone's own body is left unchanged for
        /// that view.
        /// </summary>
        private MiteroVehicleMgd UpdatedClonedLibServiceVehicle(ISettingsContextModel[] settingsContextModels, out bool isImperial, int indexToCheck)
        {
            MiteroVehicleMgd kbVeh = ((MiteroUiLibraryService)LibService).CreateClonedLibServiceVehicle(this, out isImperial, settingsContextModels, indexToCheck);
            if (this._kbHBody != null && this._kbHBody.Count > 0)
                kbVeh.setUserDefinedBody(ESweptPathType.eHorizontalSwept, this._kbHBody);
            if (this._kbVBody != null && this._kbVBody.Count > 0)
                kbVeh.setUserDefinedBody(ESweptPathType.eVerticalSwept, this._kbVBody);
            return kbVeh;
        }

        public override void Remove()
        {
            LibService.RemoveVehicleBody(Id);
        }

        public bool SetPlanStyleAction(ISettingsContextModel[] settingsContextModels)
        {

            // The handle starts at zero, and the GetWindowHandle handler is expected to set
            // NewValue before it is cast to IntPtr below.
            AddValueChangedArgs gethWnd = new AddValueChangedArgs(IntPtr.Zero);

            this.GetWindowHandle(this, gethWnd);
            var doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            // Finds the first model whose body id matches this one; First throws
            // InvalidOperationException if none matches.
            int indexToCheck = settingsContextModels.ToList().IndexOf(settingsContextModels.First(o => o.VehicleBodyData.Id == this.Id));
            var response = false;
            // The interaction scope is disposed at the end of the block, after the outline has
            // been drawn.
            using (doc?.Editor.StartUserInteraction((IntPtr)gethWnd.NewValue))
            {
                MiteroVehicleMgd updateClonedVehicle = UpdatedClonedLibServiceVehicle(settingsContextModels, out bool isImperial, indexToCheck);
                // false selects the plan outline. The result replaces the stored one even when it
                // is empty, and an empty result makes the method return false.
                _kbHBody = MiteroCommands.CreateVehicleBody(doc, updateClonedVehicle, isImperial ? ELibraryUnits.eImperial : ELibraryUnits.eMetric, false);
                if (_kbHBody.Count == 0) response = false;
                else response = true;
            }
            return response;
        }

        public  bool SetVerticalStyleAction(ISettingsContextModel[] settingsContextModels)
        {

            AddValueChangedArgs gethWnd = new AddValueChangedArgs(IntPtr.Zero);

            this.GetWindowHandle(this, gethWnd);
            var doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            int indexToCheck = settingsContextModels.ToList().IndexOf(settingsContextModels.First(o => o.VehicleBodyData.Id == this.Id));
            var response = false;
            using (doc?.Editor.StartUserInteraction((IntPtr)gethWnd.NewValue))
            {
                MiteroVehicleMgd updateClonedVehicle = UpdatedClonedLibServiceVehicle(settingsContextModels, out bool isImperial, indexToCheck);
                // true selects the vertical outline; otherwise this mirrors SetPlanStyleAction.
                _kbVBody = MiteroCommands.CreateVehicleBody(doc, updateClonedVehicle, isImperial ? ELibraryUnits.eImperial : ELibraryUnits.eMetric, true);
                if (_kbVBody.Count == 0) response = false;
                else response = true;
            }
            return response;
        }
    }
}
