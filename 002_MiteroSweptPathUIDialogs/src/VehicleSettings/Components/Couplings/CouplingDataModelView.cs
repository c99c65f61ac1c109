/*
 * Edits the coupling settings of one vehicle or trailer unit: front and rear coupling flags, their
 * offsets, height and maximum articulation angles. Numeric values are kept as strings for editing
 * and converted with ConvertString in Init and ConvertDouble in UpdateValues. Init reloads every
 * field from the data model except the one named by UpdatedName, and keeps the parent settings
 * handler detached meanwhile. InitializeVehicle or InitializeTrailer then decides which couplings
 * are on and editable from the unit's place in the combination. Save pushes the fields into the
 * data model before saving it.
 */
using System.Diagnostics.CodeAnalysis;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.IModels;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Couplings
{
    // Coupling data
    internal class CouplingDataModelView : SetModelViewBase<ICouplingsData>
    {
        public string FrontCouplingOffset
        {
            get => GetValue<string>(nameof(FrontCouplingOffset));
            set => SetValue(value, nameof(FrontCouplingOffset));
        }

        public string Height
        {
            get => GetValue<string>(nameof(Height));
            set => SetValue(value, nameof(Height));
        }

        /// <summary>
        /// Whether a coupling is present is kept apart from whether the user may change it; the
        /// Enabled flags are set by InitializeVehicle and InitializeTrailer.
        /// </summary>
        public bool IsFrontCoupling
        {
            get => GetValue<bool>(nameof(IsFrontCoupling));
            set => SetValue(value, nameof(IsFrontCoupling));
        }

        public bool IsFrontCouplingEnabled
        {
            get => GetValue<bool>(nameof(IsFrontCouplingEnabled));
            set => SetValue(value, nameof(IsFrontCouplingEnabled));
        }

        public bool IsRearCoupling
        {
            get => GetValue<bool>(nameof(IsRearCoupling));
            set => SetValue(value, nameof(IsRearCoupling));
        }

        public bool IsRearCouplingEnabled
        {
            get => GetValue<bool>(nameof(IsRearCouplingEnabled));
            set => SetValue(value, nameof(IsRearCouplingEnabled));
        }

        public string MaximumHorizontalArticulationAngle
        {
            get => GetValue<string>(nameof(MaximumHorizontalArticulationAngle));
            set => SetValue(value, nameof(MaximumHorizontalArticulationAngle));
        }

        public string MaximumVerticalArticulationAngle
        {
            get => GetValue<string>(nameof(MaximumVerticalArticulationAngle));
            set => SetValue(value, nameof(MaximumVerticalArticulationAngle));
        }

        public string RearCouplingOffset
        {
            get => GetValue<string>(nameof(RearCouplingOffset));
            set => SetValue(value, nameof(RearCouplingOffset));
        }

        public override string Title
        {
            get => Statics.COUPLINGS;
        }

        /// <summary>
        /// Update image based on input string
        /// </summary>
        /// <param name="x">Input can be Max Horizontal(MaxHorizontal)/Max Vertical(MaxVertical)/Height(Height)/Coupling Offset(Offset) of coupling</param>
        public override void ChangeImage(object x)
        {
            // Most names pick one brush when the parent settings have no Vehicle and another when
            // they do; the horizontal angle has a single brush, and any other name, null included,
            // clears the image.
            var dimStr = x?.ToString();

            if (dimStr == Statics.MAXVERTARTICULATIONANGLE)
            {
                DrawImageOne = ParentSettingsModelView.Vehicle is null ? DrawingBrushs.REARCOUPLINGMAX : DrawingBrushs.REARCOUPLINGMAXTHREEWHEELS;
            }
            else if (dimStr == Statics.MAXHORARTICULATIONANGLE)
            {
                DrawImageOne = DrawingBrushs.db_HorizontalArticulationAngle;
            }
            else if (dimStr == Statics.HEIGHT)
            {
                DrawImageOne = ParentSettingsModelView.Vehicle is null ? DrawingBrushs.REARCOUPLINGHEIGHT : DrawingBrushs.REARCOUPLINGTHREEWHEELSHEIGHT;
            }
            else if (dimStr == Statics.COUPLINGOFFSET)
            {
                DrawImageOne = ParentSettingsModelView.Vehicle is null ? DrawingBrushs.REARCOUPLINGWIDTH : DrawingBrushs.REARCOUPLINGTHREEWHEELSREAROFFSET;
            }
            else if (dimStr == Statics.FRONTCOUPLING)
            {
                DrawImageOne = ParentSettingsModelView.Vehicle is null ? DrawingBrushs.REARCOUPLINGWIDTH : DrawingBrushs.REARCOUPLINGTHREEWHEELSFRONTOFFSET;
            }
            else
            {
               DrawImageOne = null;
            }
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public override void Init(ICouplingsData dataModel)
        {
            IsInitialized = false;
            // Detached so the reload below sends no changes to the parent settings view;
            // reattached after IsInitialized is set.
            PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;

            // A field whose own edit triggered this reload, as named by UpdatedName, keeps its
            // current value; every other field is reloaded from the data model.
            IsFrontCoupling = UpdatedName != nameof(IsFrontCoupling) ? dataModel.IsFrontCoupling : IsFrontCoupling;
            IsRearCoupling = UpdatedName != nameof(IsRearCoupling) ? dataModel.IsRearCoupling : IsRearCoupling;

            base.Init(dataModel);
            FrontCouplingOffset = UpdatedName != nameof(FrontCouplingOffset) ? dataModel.FrontCouplingOffset.ConvertString() : FrontCouplingOffset;
            RearCouplingOffset = UpdatedName != nameof(RearCouplingOffset) ? dataModel.RearCouplingOffset.ConvertString() : RearCouplingOffset;
            Height = UpdatedName != nameof(Height) ? dataModel.Height.ConvertString() : Height;
            MaximumVerticalArticulationAngle = UpdatedName != nameof(MaximumVerticalArticulationAngle) ? dataModel.MaximumVerticalArticulationAngle.ConvertString() : MaximumVerticalArticulationAngle;
            MaximumHorizontalArticulationAngle = UpdatedName != nameof(MaximumHorizontalArticulationAngle) ? dataModel.MaximumHorizontalArticulationAngle.ConvertString() : MaximumHorizontalArticulationAngle;

            ChangeImage(string.Empty); 

            IsInitialized = true;
            PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
        }

        /// <summary>
        /// Initialize the coupling dataview for the trailer unit
        /// </summary>
        public override void InitializeTrailer()
        {
            // Trace with three units: UnitOrder 2 forces the rear coupling on and leaves it
            // locked, while UnitOrder 3 equals the unit count, so the rear coupling keeps its
            // value and is editable unless the unit is built in.
            var currentIndex = GetParentViewModel<VehicleUnitModelView>().UnitOrder;
            var max = GetParentViewModel<CombinationUnitModelView>().Children.Count;

            if (currentIndex != max)
            {
                IsRearCoupling = true;
            }

            // Every trailer unit initialized here gets its front coupling switched on.
            IsFrontCoupling = true;
            IsRearCouplingEnabled = IsBuiltIn is false && currentIndex == max;
        }

        /// <summary>
        /// Initialize the coupling dataview for the vehicle unit
        /// </summary>
        public override void InitializeVehicle()
        {
            // The rear coupling is editable only on a unit that is not built in and is the single
            // unit of its combination; the front coupling is switched off and locked.
            IsRearCouplingEnabled = IsBuiltIn is false && ParentSettingsModelView.GetParentViewModel<CombinationUnitModelView>().Children.Count == 1;
            IsFrontCouplingEnabled = false;
            IsFrontCoupling = false;
        }

        /// <summary>
        /// Save local values and send update to data model
        /// </summary>
        public override void Save()
        {
            // UpdateValues must run first so that ContextData.Save writes the current edits.
            UpdateValues();
            ContextData.Save();
        }

        /// <summary>
        /// Update coupling data model value from local value
        /// </summary>
        public override void UpdateValues()
        {
            // Copies every field back into the data model, parsing the text fields with
            // ConvertDouble, but does not save it.
            ContextData.IsFrontCoupling = IsFrontCoupling;
            ContextData.IsRearCoupling = IsRearCoupling;
            ContextData.FrontCouplingOffset = FrontCouplingOffset.ConvertDouble();
            ContextData.RearCouplingOffset = RearCouplingOffset.ConvertDouble();
            ContextData.MaximumVerticalArticulationAngle = MaximumVerticalArticulationAngle.ConvertDouble();
            ContextData.MaximumHorizontalArticulationAngle = MaximumHorizontalArticulationAngle.ConvertDouble();
            ContextData.Height = Height.ConvertDouble();
        }
    }
}
