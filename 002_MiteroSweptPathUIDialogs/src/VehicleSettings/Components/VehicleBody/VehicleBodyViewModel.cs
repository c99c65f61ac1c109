/*
 * Edits a unit's body dimensions as text fields, loading them from an IVehicleBodyData and writing
 * them back as doubles. Init fills the fields from the data model, then calls ChangeImage with the
 * parent's unit type; ChangeImage picks the side and top drawings and sets the Has flags that
 * decide which fields apply. InitializeVehicle and InitializeTrailer load the fields that only one
 * kind of unit has. Save runs UpdateValues before ContextData.Save. Plan and vertical body styles
 * each have a generated-parameter command and a user-defined command, and their IsDefault flags
 * mark the current choice.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Assets.Fonts;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.VehicleBody
{
    class VehicleBodyViewModel : SetModelViewBase<IVehicleBodyData>
    {
        #region Constructors

        public VehicleBodyViewModel() { }

        #endregion Constructors

        #region Public Properties

        public string CabinLength { get => GetValue<string>(); set => SetValue(value); }

        public string CargoSectionLength { get => GetValue<string>(); set => SetValue(value); }

        public string ChassisWidth { get => GetValue<string>(); set => SetValue(value); }

        public string FrontOverHang { get => GetValue<string>(); set => SetValue(value); }

        public string GroundClearance { get => GetValue<string>(); set => SetValue(value); }

        public bool HasHeight { get => GetValue<bool>(); set => SetValue(value); }

        public string Height { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// True only when VerticalStyle equals BodyStyle.GENERATEDDATA. It has no setter, so
        /// bindings learn of a change only through NotifyAllProperties.
        /// </summary>
        public bool IsVertical { get => VerticalStyle == BodyStyle.GENERATEDDATA; }

        public string Length { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// PlanStyle and VerticalStyle are plain auto-properties and do not go through SetValue
        /// like the dimension fields. SetUserDefinedStyle therefore calls NotifyAllProperties after
        /// changing them.
        /// </summary>
        public string PlanStyle { get; set; }

        public MiteroCommand SetBodyPlanStyleCommand { get; set; }

        public MiteroCommand SetBodyVerticalStyleCommand { get; set; }

        public MiteroCommand SetPlanUserDefineStyleCommand { get; set; }

        public MiteroCommand SetVerticalUserDefineStyleCommand { get; set; }

        public override string Title => Statics.VEHICLEBODY;

        public string VerticalStyle { get; set; }

        public string Wheelbase { get => GetValue<string>(); set => SetValue(value); }

        public string Width { get => GetValue<string>(); set => SetValue(value); }

        #endregion Public Properties

        #region Public Methods

        public override void ChangeImage(object vehicleTypeName)
        {
            // A null or empty type name leaves the images and all flags as they were.
            if (string.IsNullOrEmpty(vehicleTypeName?.ToString())) return;

            DrawImageOne = GetVehicleSideViewWithDim(vehicleTypeName.ToString());
            DrawImageTwo = GetVehicleTopViewWithDim(vehicleTypeName.ToString());
            IsSemiTrailerCar = new List<string> { VehicleTypeName.SemitrailerTruck }.Contains(vehicleTypeName.ToString());
            // Length is shown by default; only an unrecognised trailer type hides it below.
            HasLength = true;
            // Trailers pick their fields by trailer type. HasCW and HasCL are not touched on this
            // branch and keep their earlier values.
            if (ParentSettingsModelView.SettingsContext is ITrailerSettings)
            {
                if (vehicleTypeName.ToString() == TrailerTypeName.SemiTrailer)
                {
                    HasCSL = false;
                    HasFOverhanging = true;
                    HasHeight = true;
                }
                else if (vehicleTypeName.ToString() == TrailerTypeName.ArticulatedTrailer)
                {
                    HasFOverhanging = false;
                    HasCSL = false;
                    HasHeight = true;
                }
                else if (vehicleTypeName.ToString() == TrailerTypeName.BasicTrailer)
                {
                    HasFOverhanging = false;
                    HasCSL = true;
                    HasHeight = true;
                }
                else
                {
                    // Any other trailer type hides every optional body field.
                    HasCSL = false;
                    HasLength = false;
                    HasFOverhanging = false;
                    HasHeight = false;
                }
            }
            else
            {
                HasCSL = false;
                // Chassis width and cabin length apply only to tractors and semitrailer trucks.
                // Cargo section length never applies on the vehicle branch.
                HasCW = vehicleTypeName.ToString() == VehicleTypeName.Tractor || vehicleTypeName.ToString() == VehicleTypeName.SemitrailerTruck;
                HasCL = vehicleTypeName.ToString() == VehicleTypeName.Tractor || vehicleTypeName.ToString() == VehicleTypeName.SemitrailerTruck;
                HasFOverhanging = IsVehicle;
                HasHeight = true;
            }
        }

        public override void Init(IVehicleBodyData dataModel)
        {
            // Loading is marked unfinished and the parent's change handler is detached, so the
            // assignments below do not report edits to the parent. Removing it before re-adding it
            // at the end also keeps it from being attached twice across repeated Init calls.
            IsInitialized = false;
            PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            // Copied from the data model; FillContextCommands reads these to decide which style
            // command starts as the default.
            PlanStyle = dataModel.PlanStyle;
            VerticalStyle = dataModel.VerticalStyle;
            base.Init(dataModel);
            // The unit type comes from the parent SettingsViewModel's unit, not from dataModel,
            // and selects the drawings and the visible fields.
            var unit = this.GetParentViewModel<SettingsViewModel>().ParentUnitModel.SettingsContext.GeneralData.UnitType;
            ChangeImage(unit);
            // Each field is reloaded from the data model with three decimal points, except the one
            // whose name equals UpdatedName, which keeps its current text. For example, with
            // UpdatedName "Length", Length stays as it is while Wheelbase is refreshed from
            // dataModel.Wheelbase.
            Wheelbase = UpdatedName != nameof(Wheelbase) ? DigitalEx.ConvertString(dataModel.Wheelbase, decimalPoints: 3) : Wheelbase;
            FrontOverHang = UpdatedName != nameof(FrontOverHang) ? DigitalEx.ConvertString(dataModel.FrontOverHang, decimalPoints: 3) : FrontOverHang;
            Length = UpdatedName != nameof(Length) ? DigitalEx.ConvertString(dataModel.Length, decimalPoints: 3) : Length;
            Width = UpdatedName != nameof(Width) ? DigitalEx.ConvertString(dataModel.Width, decimalPoints: 3) : Width;
            Height = UpdatedName != nameof(Height) ? DigitalEx.ConvertString(dataModel.Height, decimalPoints: 3) : Height;
            GroundClearance = UpdatedName != nameof(GroundClearance) ? DigitalEx.ConvertString(dataModel.GroundClearance, decimalPoints: 3) : GroundClearance;
            IsInitialized = true;
            PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
        }

        public override void InitializeTrailer()
        {
            // Loaded here rather than in Init, following the same UpdatedName rule.
            CargoSectionLength = UpdatedName != nameof(CargoSectionLength) ? DigitalEx.ConvertString(ContextData.CargoSectionLength, decimalPoints: 3) : CargoSectionLength;
        }

        public override void InitializeVehicle()
        {
            ChassisWidth = UpdatedName != nameof(ChassisWidth) ? DigitalEx.ConvertString(ContextData.ChassisWidth, decimalPoints: 3) : ChassisWidth;
            CabinLength = UpdatedName != nameof(CabinLength) ? DigitalEx.ConvertString(ContextData.CabinLength, decimalPoints: 3) : CabinLength;
        }

        public override void Save()
        {
            // Values must be copied into ContextData before it is saved, or the saved data would
            // miss the latest edits.
            UpdateValues();
            ContextData.Save();
        }

        /// <summary>
        /// The parameter says which style to reset, Statics.PLAN or Statics.VERTICAL. Any other
        /// value, including null, changes nothing.
        /// </summary>
        public void SetGeneralDefinedStyle(object x)
        {
            try
            {
                var str = x?.ToString();
                if (str == Statics.PLAN)
                {
                    PlanStyle = Statics.GENERATEDPARAMETERS;
                    // Marks the generated command as chosen; the flag on the matching user-defined
                    // command is not changed here.
                    SetBodyPlanStyleCommand.IsDefault = true;
                }
                else if (str == Statics.VERTICAL)
                {
                    VerticalStyle = Statics.GENERATEDPARAMETERS;
                    SetBodyVerticalStyleCommand.IsDefault = true;
                }
            }
            catch (Exception) { }
        }

        public override void UpdateValues()
        {
            ContextData.Wheelbase = DigitalEx.ConvertDouble(Wheelbase);
            ContextData.FrontOverHang = DigitalEx.ConvertDouble(FrontOverHang);
            ContextData.Length = DigitalEx.ConvertDouble(Length);
            ContextData.Height = DigitalEx.ConvertDouble(Height);
            ContextData.GroundClearance = DigitalEx.ConvertDouble(GroundClearance);
            ContextData.Width = DigitalEx.ConvertDouble(Width);
            // These three are written only when non-null, so a null field leaves the stored value
            // as it was.
            if (ChassisWidth != null)
                ContextData.ChassisWidth = DigitalEx.ConvertDouble(ChassisWidth);
            if (CabinLength != null)
                ContextData.CabinLength = DigitalEx.ConvertDouble(CabinLength);
            if (CargoSectionLength != null)
                ContextData.CargoSectionLength = DigitalEx.ConvertDouble(CargoSectionLength);
            ContextData.PlanStyle = PlanStyle;
            ContextData.VerticalStyle = VerticalStyle;
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void FillContextCommands()
        {
            base.FillContextCommands();
            // Each style has a generated command and a user-defined command. Their IsDefault flags
            // start as opposites, chosen by comparing PlanStyle or VerticalStyle with
            // BodyStyle.GENERATEDDATA.
            SetBodyPlanStyleCommand = new MiteroCommand(SetGeneralDefinedStyle, Statics.GENERATEDPARAMETERS, Glyphs.None, x => true)
            {
                IsDefault = PlanStyle == BodyStyle.GENERATEDDATA
            };
            SetPlanUserDefineStyleCommand = new MiteroCommand(x => SetUserDefinedStyle(x), Statics.USERDEFINED, Glyphs.Menu, x => true)
            {
                IsDefault = !SetBodyPlanStyleCommand.IsDefault
            };

            SetBodyVerticalStyleCommand = new MiteroCommand(SetGeneralDefinedStyle, Statics.GENERATEDPARAMETERS, Glyphs.None, x => true)
            {
                IsDefault = VerticalStyle == BodyStyle.GENERATEDDATA
            };
            SetVerticalUserDefineStyleCommand = new MiteroCommand(x => SetUserDefinedStyle(x), Statics.USERDEFINED, Glyphs.Menu, x => true)
            {
                IsDefault = !SetBodyVerticalStyleCommand.IsDefault
            };
        }

        #endregion Protected Methods

        #region Private Methods

        private void SetUserDefinedStyle(object obj)
        {
            var str = obj.ToString();
            // Edits from all panels are pushed into their data models first, so the style action
            // works on current values. Dialogs stay hidden while it runs and are shown again at
            // the end.
            ParentSettingsModelView.UpdateValues();
            MiteroStyleGlobals.Msgservice.HideAllDialogs();
            if (str == Statics.PLAN)
            {
                var planStyleMember = this.ContextData;
                // The action receives the settings context of every unit in the combination, not
                // only this one.
                ISettingsContextModel[] elements = this.GetParentViewModel<CombinationUnitModelView>().Children.Select(o => o.SettingsContext).ToArray();
                // A true result records the user-defined style. Otherwise the user-defined flag is
                // cleared and a generated-style command is executed with the matching
                // BodyStyleType.
                if (planStyleMember.SetPlanStyleAction(elements))
                {
                    SetPlanUserDefineStyleCommand.IsDefault = true;
                    PlanStyle = Statics.USERDEFINED;
                }
                else
                {
                    SetPlanUserDefineStyleCommand.IsDefault = false;
                    SetBodyVerticalStyleCommand.Execute(BodyStyleType.PLAN);
                }
            }
            else if (str == Statics.VERTICAL)
            {
                var verticalStyleMember = this.ContextData;
                ISettingsContextModel[] elements = this.GetParentViewModel<CombinationUnitModelView>().Children.Select(o => o.SettingsContext).ToArray();
                if (verticalStyleMember.SetVerticalStyleAction(elements))
                {
                    SetVerticalUserDefineStyleCommand.IsDefault = true;
                    VerticalStyle = Statics.USERDEFINED;
                }
                else
                {
                    SetVerticalUserDefineStyleCommand.IsDefault = false;
                    SetBodyVerticalStyleCommand.Execute(BodyStyleType.VERTICAL);
                }
            }
            MiteroStyleGlobals.Msgservice.ShowAllDialogs();
            // PlanStyle, VerticalStyle and IsVertical raise no notices of their own, so all
            // bindings are refreshed here.
            NotifyAllProperties();
        }

        #endregion Private Methods
    }
}
