using System;
using System.Collections.Generic;
using System.Linq;
using Mitero.Shared;
using Mitero.Shared.Langs;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.GeneralData
{
    /// <summary>
    /// View model for the general data page: unit name, unit type, block and steering type, with a
    /// side-view drawing that follows the unit type.
    /// </summary>
    internal class GeneralDataViewModel : SetModelViewBase<IGeneralData>
    {
        public List<string> VehicleBlocks { get; set; } = new List<string>();

        public List<string> VehicleTypes { get; set; } = new List<string>();

        public bool HasVehicleBlockReport
        {
            get => GetValue<bool>(nameof(HasVehicleBlockReport));
            set => SetValue(value, nameof(HasVehicleBlockReport));
        }

        public MiteroCommand SetFRONTAXLESCommand { get; set; }

        public MiteroCommand SetREALAxleCommand { get; set; }

        /// <summary>
        /// Gets or sets type of steering
        /// </summary>
        public string SteeringType
        {
            get => GetValue<string>(nameof(SteeringType));
            set => SetValue(value, nameof(SteeringType));
        }

        public List<string> SteeringTypes { get; set; }

        public override string Title
        {
            get => Statics.GENERALDATA;
        }

        /// <summary>
        /// Gets or sets Vehical Unit Type
        /// </summary>
        public string UnitType
        {
            get => GetValue<string>(nameof(UnitType));
            set
            {
                SetValue(value, nameof(UnitType));
                // The drawing is refreshed on every assignment, so setting UnitType before a
                // parent exists reaches ChangeImage early; SetParentViewModel repeats the call
                // once the parent is set.
                ChangeImage(UnitType);
            }
        }

        [DisplayNameEx("VEHICLEBLOCK")]
        public string VehicleBlock
        {
            get => GetValue<string>(nameof(VehicleBlock));
            set => SetValue(value, nameof(VehicleBlock));
        }

        /// <summary>
        /// Gets or Sets Name of Vehicle Unit
        /// </summary>
        [DisplayNameEx("VEHICLEUNITNAME")]
        public string VehicleUnitName
        {
            get => GetValue<string>(nameof(VehicleUnitName));
            set => SetValue(value, nameof(VehicleUnitName));
        }

        /// <summary>
        /// Update image based on the unit type
        /// </summary>
        /// <param name="x">String type vehicle mapping</param>
        public override void ChangeImage(object x)
        {
             // Calls ToString on the argument, so a null unit type throws here.
             DrawImageOne = GetVehicleSideViewNoDim(x.ToString());
        }

        /// <summary>
        /// Gets data and sets it to local values
        /// </summary>
        public override void Init(IGeneralData dataModel)
        {
            // Unsubscribed while the fields are filled and subscribed again at the end, so the
            // assignments below raise no change notifications to the parent settings view.
            PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            base.Init(dataModel);

            UnitType = ContextData.UnitType;
            VehicleUnitName = ContextData.VehicleUnitName;
            VehicleBlocks = SweptPathUIGlobals.SweptSettingsService.GetBlocks();
            // Falls back to the first listed block when the unit has none stored; an empty block
            // list leaves it null.
            VehicleBlock = ContextData.VehicleBlock ?? VehicleBlocks.FirstOrDefault();

            // Drawbar trailers are the only unit type without a block report.
            HasVehicleBlockReport = UnitType != TrailerTypeName.DrawbarTrailer;

            // A unit with no parent vehicle is handled as a trailer.
            if (ParentSettingsModelView.Vehicle is not null)
            {
                InitializeVehicle();
            }
            else
            {
                InitializeTrailer();
            }

            PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            IsInitialized = true;
        }

        /// <summary>
        /// Initialize the general dataview for the trailer unit
        /// </summary>
        public override void InitializeTrailer()
        {
            CanChangeVehicletype = false;
            // CanChangeVehicletype was just set to false, so Skip(0) runs and the full trailer
            // type list is kept.
            VehicleTypes = EnumEx.GetFieldValues(typeof(TrailerTypeName)).Skip(CanChangeVehicletype ? 1 : 0).ToList();
        }

        /// <summary>
        /// Initialize the general dataview for the vehicle unit
        /// </summary>
        public override void InitializeVehicle()
        {
            List<string> vehicleTypesValues = VehicleTypeName.GetGroupValues(ContextData.UnitType);

            // The type can be changed only for units that are not built in and whose type group
            // offers more than one choice.
            CanChangeVehicletype = IsBuiltIn is false && vehicleTypesValues.Count > 1;
            VehicleTypes = vehicleTypesValues.Select(o => LanguageService.GetString((string)o)).ToList();

            // Steering Type and Axles
            SteeringTypes = EnumEx.GetFieldValues(typeof(SteeringKind)).ToList();
            // Taken from the stored steering kind on each initialisation, which is also shown
            // through which axle command is marked as default.
            SteeringType = ContextData.SteeringType;
            SetFRONTAXLESCommand.IsDefault = ContextData.SteeringType == SteeringKind.FRONTAXLE;
            SetREALAxleCommand.IsDefault = ContextData.SteeringType == SteeringKind.REALAXLE;
        }

        /// <summary>
        /// Save model values to data model
        /// </summary>
        public override void Save()
        {
            UpdateValues();
            ContextData.Save();
        }

        public override void SetParentViewModel(IModelView parentView)
        {
            base.SetParentViewModel(parentView);
            ChangeImage(UnitType);
        }

        /// <summary>
        /// Sets value of Steering type Property
        /// </summary>
        /// <param name="x">Value of the command porameter</param>
        public void SetSteeringType(object x)
        {
            try
            {
                // Holds the command parameter as text; a null parameter throws and is swallowed by
                // the empty catch, leaving the value unchanged.
                SteeringType = x.ToString();
            }
            catch (Exception)
            {
                //Silent
            }
        }

        /// <summary>
        /// Update settings data model value from local value
        /// </summary>
        public override void UpdateValues()
        {
            ContextData.VehicleUnitName = VehicleUnitName;
            ContextData.UnitType = UnitType;
            ContextData.SteeringType = SteeringType;
            ContextData.VehicleBlock = VehicleBlock;
        }

        protected override void FillContextCommands()
        {
            base.FillContextCommands();

            // Both commands share one handler, so the steering type comes only from the command
            // parameter.
            SetFRONTAXLESCommand = new MiteroCommand(x => SetSteeringType(x), Statics.FRONTAXLES);
            SetREALAxleCommand = new MiteroCommand(x => SetSteeringType(x), Statics.REARAXLE);
        }
    }
}
