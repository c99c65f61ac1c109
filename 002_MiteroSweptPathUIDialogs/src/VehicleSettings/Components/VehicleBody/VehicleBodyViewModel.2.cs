/*
 * Edits a unit's body dimensions and its plan and vertical drawing styles. Init reads the unit
 * type from the parent settings view model, and ChangeImage uses it to pick the side and top
 * drawings and to switch which dimension fields are shown. It then loads the numeric fields as
 * text; trailer-only and vehicle-only fields are loaded by separate hooks. Save writes the text
 * back as doubles and persists it. The style commands move between generated parameters and a
 * user-defined style, and choosing the user-defined style runs an action on the data object over
 * all units in the combination.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.ReportGeneration.Model;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.ConbinationControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.Shared;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Colors;
using Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Controls;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.MiteroStyleGlobals;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using static Mitero.WPF.Helpers.LanguageExtractor;
using static Statics.LanguageExtractor;
using static Mitero.WPF.MiteroStyleGlobals.Statics;
using Mitero.UIContext;
using Mitero.UIContext.Models;
using System.Drawing.Drawing2D;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Helpers;
using Mitero.SweptPathUI.Dialogs.ReportGeneration.Model.Reports;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.SettingsView;
using Mitero.WPF.Assets.Fonts;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.VehicleBody
{
    internal class VehicleBodyViewModel : SetModelViewBase<IVehicleBodyData>
    {
        public VehicleBodyViewModel() : base()
        {
        }

        public string CabinLength
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string CargoSectionLength
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string ChassisWidth
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string FrontOverHang
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string GroundClearance
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool HasHeight
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public string Height
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// True only when the vertical style string equals BodyStyle.GENERATEDDATA.
        /// </summary>
        public bool IsVertical => VerticalStyle == BodyStyle.GENERATEDDATA;
        public string Length
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        /// <summary>
        /// A plain auto-property with no change notification, which is why SetUserDefinedStyle ends
        /// with NotifyAllProperties.
        /// </summary>
        public string PlanStyle { get; set; }
        public MiteroCommand SetBodyPlanStyleCommand { get; set; }

        public MiteroCommand SetBodyVerticalStyleCommand { get; set; }

        public MiteroCommand SetPlanUserDefineStyleCommand { get; set; }

        public MiteroCommand SetVerticalUserDefineStyleCommand { get; set; }
        public override string Title => Statics.VEHICLEBODY;
        public string VerticalStyle { get; set; }
        public string Wheelbase
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string Width
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Sets the Has* visibility flags from the unit type. For a trailer settings context, a
        /// semitrailer shows front overhang and height but not cargo length, and a basic trailer
        /// shows cargo length but not front overhang. Any other trailer type hides length, cargo
        /// length, overhang and height. Outside trailer settings, chassis width and cabin length
        /// show only for a tractor or semitrailer truck.
        /// </summary>
        public override void ChangeImage(object vehicleTypeName)
        {
            // A null or empty type name returns before any drawing or flag changes, so the
            // previous state stays.
            if (string.IsNullOrEmpty(vehicleTypeName?.ToString())) return;
            DrawImageOne = this.GetVehicleSideViewWithDim(vehicleTypeName.ToString());
            DrawImageTwo = this.GetVehicleTopViewWithDim(vehicleTypeName.ToString());
            // Matches a semitrailer truck only, by exact string comparison.
            IsSemiTrailerCar = new List<string>() { VehicleTypeName.SemitrailerTruck }.Contains(vehicleTypeName.ToString());
            HasLength = true;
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
                    HasCSL = false;
                    HasLength = false;
                    HasFOverhanging = false;
                    HasHeight = false;
                }
            }
            else
            {
                HasCSL = false;
                HasCW = vehicleTypeName.ToString() == VehicleTypeName.Tractor || vehicleTypeName.ToString() == VehicleTypeName.SemitrailerTruck;
                HasCL = vehicleTypeName.ToString() == VehicleTypeName.Tractor || vehicleTypeName.ToString() == VehicleTypeName.SemitrailerTruck;
                // Front overhang follows IsVehicle here rather than the type name.
                HasFOverhanging = IsVehicle;
                HasHeight = true;
            }
        }

        public override void Init(IVehicleBodyData dataModel)
        {
            this.IsInitialized = false;

            // The parent handler is detached for the reload and reattached at the end of Init, so
            // the reload does not reach the parent as user edits.
            this.PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            // The two style strings are assigned before base.Init runs.
            PlanStyle = dataModel.PlanStyle;
            VerticalStyle = dataModel.VerticalStyle;
            base.Init(dataModel);
            // The unit type comes from the parent unit's general data, not from the body data, so
            // the flags follow the unit's current type.
            var type = this.GetParentViewModel<SettingsViewModel>().ParentUnitModel.SettingsContext.GeneralData.UnitType;

            this.ChangeImage(type);
            // As in the other editors, the property named by UpdatedName keeps its typed text and
            // the rest reload. For example, after an edit to Height, Height keeps the user's value
            // while Width is read from the data.
            Wheelbase = UpdatedName != nameof(Wheelbase) ? dataModel.Wheelbase.ConvertString() : Wheelbase;
            FrontOverHang = UpdatedName != nameof(FrontOverHang) ? dataModel.FrontOverHang.ConvertString() : FrontOverHang;
            Length = UpdatedName != nameof(Length) ? dataModel.Length.ConvertString() : Length;
            Width = UpdatedName != nameof(Width) ? dataModel.Width.ConvertString() : Width;
            Height = UpdatedName != nameof(Height) ? dataModel.Height.ConvertString() : Height;
            GroundClearance = UpdatedName != nameof(GroundClearance) ? dataModel.GroundClearance.ConvertString() : GroundClearance;

            // Set before the handler is reattached, which is the reverse of the order used in the
            // steering editor.
            this.IsInitialized = true;

            this.PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
        }
        /// <summary>
        /// Loads only the cargo section length; the vehicle fields stay as they were.
        /// </summary>
        public override void InitializeTrailer()
        {
            CargoSectionLength = UpdatedName != nameof(CargoSectionLength) ? ContextData.CargoSectionLength.ConvertString() : CargoSectionLength;
        }

        /// <summary>
        /// Loads only chassis width and cabin length, with the same UpdatedName rule as Init.
        /// </summary>
        public override void InitializeVehicle()
        {
            ChassisWidth = UpdatedName != nameof(ChassisWidth) ? ContextData.ChassisWidth.ConvertString() : ChassisWidth;
            CabinLength = UpdatedName != nameof(CabinLength) ? ContextData.CabinLength.ConvertString() : CabinLength;
        }

        public override void Save()
        {
            UpdateValues();
            ContextData.Save();
        }

        /// <summary>
        /// Only "plan" and "vertical" change anything; any other value, including null, leaves both
        /// styles and flags untouched.
        /// </summary>
        public void SetGeneralDefinedStyle(object x)
        {
            try
            {
                var t = x?.ToString();
                if (t == Statics.PLAN)
                {
                    PlanStyle = Statics.GENERATEDPARAMETERS;
                    SetBodyPlanStyleCommand.IsDefault = true;
                }
                else if (t == Statics.VERTICAL)
                {
                    VerticalStyle = Statics.GENERATEDPARAMETERS;
                    SetBodyVerticalStyleCommand.IsDefault = true;
                }
            }
            catch (Exception ex) { }
        }

        public override void UpdateValues()
        {
            ContextData.Wheelbase = Wheelbase.ConvertDouble();
            ContextData.FrontOverHang = FrontOverHang.ConvertDouble();
            ContextData.Length = Length.ConvertDouble();
            ContextData.Height = Height.ConvertDouble();
            ContextData.GroundClearance = GroundClearance.ConvertDouble();
            ContextData.Width = Width.ConvertDouble();
            // These three fields are filled only by the trailer or vehicle hooks, so a field that
            // was never loaded stays null and the stored value is not overwritten.
            if (ChassisWidth != null)
                ContextData.ChassisWidth = ChassisWidth.ConvertDouble();
            if (CabinLength != null)
                ContextData.CabinLength = CabinLength.ConvertDouble();
            if (CargoSectionLength != null)
                ContextData.CargoSectionLength = CargoSectionLength.ConvertDouble();
            // The style strings are copied as they are, without conversion.
            ContextData.PlanStyle = PlanStyle;
            ContextData.VerticalStyle = VerticalStyle;
            
        }

        /// <summary>
        /// Each pair is built with complementary flags: the user-defined command is the default
        /// exactly when its generated-parameters partner is not.
        /// </summary>
        protected override void FillContextCommands()
        {
            base.FillContextCommands();

            // The flag compares PlanStyle with BodyStyle.GENERATEDDATA, while
            // SetGeneralDefinedStyle assigns Statics.GENERATEDPARAMETERS.
            this.SetBodyPlanStyleCommand = new MiteroCommand(SetGeneralDefinedStyle, Statics.GENERATEDPARAMETERS)
            {
                IsDefault = this.PlanStyle == BodyStyle.GENERATEDDATA
            };
            this.SetPlanUserDefineStyleCommand = new MiteroCommand((x) => SetUserDefinedStyle(x), Statics.USERDEFINED, Glyphs.useDefinedData)
            {
                IsDefault = !SetBodyPlanStyleCommand.IsDefault
            };

            this.SetBodyVerticalStyleCommand = new MiteroCommand(SetGeneralDefinedStyle, Statics.GENERATEDPARAMETERS)
            {
                IsDefault = this.VerticalStyle == BodyStyle.GENERATEDDATA
            };
            this.SetVerticalUserDefineStyleCommand = new MiteroCommand((x) => SetUserDefinedStyle(x), Statics.USERDEFINED, Glyphs.useDefinedData)
            {
                IsDefault = !SetBodyVerticalStyleCommand.IsDefault
            };
        }

        /// <summary>
        /// Pushes the parent's current field values first so the style action works on what is on
        /// screen. Open dialogs are hidden around the action and shown again afterwards.
        /// </summary>
        private void SetUserDefinedStyle(object obj)
        {
            var type = obj.ToString();
            ParentSettingsModelView.UpdateValues();
            Mitero.WPF.MiteroStyleGlobals.Msgservice.HideAllDialogs();
            if (type == Statics.PLAN)
            {
                var t = ContextData;

                // Passes the settings of every child unit in the combination. Only an explicit
                // true counts as assigned.
                var isAssigned = t.SetPlanStyleAction(this.GetParentViewModel<CombinationUnitModelView>().Children.Select(o => o.SettingsContext).ToArray());

                if (isAssigned == true)
                {
                    this.SetPlanUserDefineStyleCommand.IsDefault = true;
                    this.PlanStyle = Statics.USERDEFINED;
                }
                else
                {
                    this.SetPlanUserDefineStyleCommand.IsDefault = false;
                    // When nothing is assigned, the plan branch runs SetBodyVerticalStyleCommand
                    // with the plan type, the same command the vertical branch uses below.
                    SetBodyVerticalStyleCommand.Execute(BodyStyleType.PLAN);
                }
            }
            else if (type == Statics.VERTICAL)
            {
                var t = ContextData;
                var isAssigned = t.SetVerticalStyleAction(this.GetParentViewModel<CombinationUnitModelView>().Children.Select(o => o.SettingsContext).ToArray());
                if (isAssigned == true)
                {
                    this.SetVerticalUserDefineStyleCommand.IsDefault = true;
                    this.VerticalStyle = Statics.USERDEFINED;
                }
                else
                {
                    this.SetVerticalUserDefineStyleCommand.IsDefault = false;
                    // On failure the user-defined flag is cleared and the generated-parameters
                    // command is executed with the vertical type.
                    SetBodyVerticalStyleCommand.Execute(BodyStyleType.VERTICAL);
                }
            }
            Mitero.WPF.MiteroStyleGlobals.Msgservice.ShowAllDialogs();
            // Raises change notifications for every property, which also covers PlanStyle and
            // VerticalStyle; those two raise none when they are set.
            this.NotifyAllProperties();
        }
    }
}
