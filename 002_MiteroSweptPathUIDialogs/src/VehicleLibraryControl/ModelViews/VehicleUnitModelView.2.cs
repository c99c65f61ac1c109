/*
 * Wraps one unit of a combination, either a vehicle or a trailer, as a data-grid row. Exactly one
 * of VehicleModel and TrailerModel is set, by the constructor used, and the wrapper sets itself as
 * that model's parent. LoadSettings must run before Title, UpdateTrailerMAxHorizArtAngle or Save,
 * because those read SettingsContext. LoadSettings fetches or builds the settings, which fills
 * SettingsContext and MaxAngle; Save writes the settings and confirms the unit.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Mitero.SweptPathUI.DummyServices;
    using Mitero.UIContext.IModels;
    using Mitero.WPF.Assets.ResourceValues;
    using Mitero.WPF.Controls.UiContents;
    using Mitero.WPF.Helpers.Attributes;
    using Mitero.WPF.Helpers.Commons;
    using Mitero.WPF.Helpers.Constants;
    using Mitero.WPF.Lookup;
    using Mitero.WPF.Utilities;

    internal class VehicleUnitModelView : ModelViewBase<IVehicleUnit>
    {
        #region Constructors

        /// <summary>
        /// The vehicle unit always gets UnitOrder 1; trailers take their own order.
        /// </summary>
        public VehicleUnitModelView(VehicleModelView vehicleModel)
            : base()
        {
            this.VehicleModel = vehicleModel;
            this.VehicleModel.SetParentViewModel(this);

            // The cast throws if the vehicle's context data is not an IVehicleUnit.
            this.ContextData = (IVehicleUnit)vehicleModel.ContextData;

            this.UnitOrder = 1;
        }

        public VehicleUnitModelView(TrailerModelView trailerModel)
            : base()
        {
            this.ContextData = (IVehicleUnit)trailerModel.ContextData;

            this.TrailerModel = trailerModel;
            this.TrailerModel.SetParentViewModel(this);

            // The trailer's UnitOrder is copied once, so later changes to the trailer's order are
            // not reflected here.
            this.UnitOrder = trailerModel.UnitOrder;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Uses the vehicle model's commands when a vehicle is wrapped, otherwise the trailer
        /// model's.
        /// </summary>
        [CellStyle("CommandsVisibleCellStyle")]
        [Browsable(true)]
        [DisplayNameEx(" ")]
        [DataGridColumnWidth(1, DataGridLengthUnitType.Auto)]
        [DataGridColumnMinWidth(60)]
        [AlignmentContent(HorizontalAlignment.Center, VerticalAlignment.Center)]
        [Order(3)]
        public override ObservableCollection<MiteroCommand> ContextCommands => this.VehicleModel?.ContextCommands ?? this.TrailerModel.ContextCommands;

        public bool IsTempModel { get; set; }

        /// <summary>
        /// The setter stores "/" in place of null, so a unit with no rear coupling shows "/" in the
        /// angle column.
        /// </summary>
        [Browsable(true)]
        [Order(2)]
        [DisplayNameEx("ARTICULATIONANGLE")]
        [DataGridColumnMinWidth(100)]
        public string MaxAngle
        {
            get => this.GetValue<string>();
            set => this.SetValue(value?.ToString() ?? "/");
        }

        /// <summary>
        /// Stays null until LoadSettings has filled SettingsContext.
        /// </summary>
        [Browsable(true)]
        [Order(1)]
        [DataGridColumnWidth(1, DataGridLengthUnitType.Star)]
        [DisplayNameEx("VEHICLE")]
        [AlignmentContent(HorizontalAlignment.Left, VerticalAlignment.Top)]
        public override string Title => this.SettingsContext?.GeneralData.VehicleUnitName;

        public TrailerModelView TrailerModel { get; }

        [Browsable(true)]
        [Order(0)]
        [DisplayNameEx("UNIT")]
        public int UnitOrder
        {
            get => this.GetValue<int>();
            set => this.SetValue(value);
        }

        public VehicleModelView VehicleModel { get; }

        internal SettingsContextModel SettingsContext { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// With no argument, settings are looked up by SettingsId in the vehicle or trailer store.
        /// If none are found and settings were already loaded, the method returns and keeps them.
        /// If none are found and nothing is loaded yet, fresh settings are built from the unit's
        /// context data. A passed-in set skips all of this.
        /// </summary>
        public void LoadSettings(ISettings set = null)
        {
            if (set is null)
            {
                if (this.VehicleModel is not null)
                {
                    set = SweptPathUIGlobals.LibService.GetVehicleSettings(this.ContextData.SettingsId);

                    if (set is null && this.SettingsContext is not null)
                    {
                        return;
                    }

                    if (set is null)
                    {
                        set = SweptPathUIGlobals.LibService.BuildVehicleSettings(this.VehicleModel.ContextData);
                    }
                }
                else
                {
                    set = SweptPathUIGlobals.LibService.GetTrailerSettings(this.ContextData.SettingsId);

                    if (set is null && this.SettingsContext is not null)
                    {
                        return;
                    }

                    if (set is null)
                    {
                        set = SweptPathUIGlobals.LibService.BuildTrailerSettings(this.TrailerModel.ContextData);
                    }
                }
            }

            // Each load replaces SettingsContext with a new model, discarding edits made to the
            // previous one.
            this.SettingsContext = new SettingsContextModel(set);
            this.SettingsContext.VehicleUnit = this.VehicleModel?.ContextData ?? this.TrailerModel.ContextData as IVehicleUnit;

            // Recomputes MaxAngle from the new settings, so the angle column matches the loaded
            // coupling data.
            this.UpdateTrailerMAxHorizArtAngle();
        }

        /// <summary>
        /// Settings are saved before the unit's confirm command runs; SettingsContext must already
        /// be loaded.
        /// </summary>
        public override void Save()
        {
            this.SettingsContext.Save();
            this.ContextData.ConfirmDialogCommand();
        }

        /// <summary>
        /// With a rear coupling, the maximum horizontal articulation angle is converted to text;
        /// without one, null is assigned, which MaxAngle stores as "/".
        /// </summary>
        public void UpdateTrailerMAxHorizArtAngle()
            => this.MaxAngle = this.SettingsContext.CouplingsData.IsRearCoupling
                            ? this.SettingsContext.CouplingsData.MaximumHorizontalArticulationAngle.ConvertString()
                            : null;

        /// <summary>
        /// Takes the unit type from whichever of the vehicle or trailer model is set.
        /// </summary>
        internal string GetUnitType() => this.VehicleModel?.GetUnitType() ?? this.TrailerModel.GetUnitType();

        /// <summary>
        /// Saves before the base confirmation, so the settings are written before the dialog is
        /// confirmed.
        /// </summary>
        protected override void ConfirmDialog(object x)
        {
            this.Save();
            base.ConfirmDialog(x);
        }

        #endregion Methods
    }
}
