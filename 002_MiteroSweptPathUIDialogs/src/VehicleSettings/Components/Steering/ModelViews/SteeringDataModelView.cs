/*
 * Edits a unit's steering data as text fields, plus the AngleFrom choice and the
 * calculate-max-steering-angle flag. Init loads them from an ISteeringData and builds three
 * commands that set AngleFrom. UpdateValues converts the text back to doubles, and Save persists
 * the result. ChangeImage shows the drawing for the field whose key it receives.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews
{
    class SteeringDataModelView : SetModelViewBase<ISteeringData>
    {
        #region Public Properties

        public string AngleFrom { get => GetValue<string>(); set => SetValue(value); }

        public bool CalculateMaxSteeringAngle
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string CurbToCurbRadius { get => GetValue<string>(); set => SetValue(value); }

        public string LockTimeForward { get => GetValue<string>(); set => SetValue(value); }
        public string LockTimeReverse { get => GetValue<string>(); set => SetValue(value); }

        public string MaximumSteeringAngle { get => GetValue<string>(); set => SetValue(value); }

        public string MaxWheelAngle { get => GetValue<string>(); set => SetValue(value); }

        public MiteroCommand SetCurbTypeCommand { get; set; }

        public ulong SettingsId { get => GetValue<ulong>(); set => SetValue(value); }  
        
        public MiteroCommand SetWallTypeCommand { get; set; }

        public MiteroCommand SetWheelAngleTypeCommand { get; set; }

        public override string Title => Statics.STEERING;

        public string WallToWallRadius { get => GetValue<string>(); set => SetValue(value); }

        #endregion Public Properties

        #region Public Methods

        public override void ChangeImage(object x)
        {
            var str = x?.ToString();
            // Forward and reverse lock times share one drawing. Any unrecognised key, including
            // null, clears the image.
            if (str == Statics.LOCKTOLOCKTIMEFORWARD || str == Statics.LOCKTOLOCKTIMEREVERSE)
            {
                DrawImageOne = DrawingBrushs.LOCKTOLOCKTIMEFORWARD;
            }
            else if (str == Statics.CURBTOCURB)
            {
                DrawImageOne = DrawingBrushs.CURBTOCURBRADIUS;
            }
            else if (str == Statics.WALLTOWALLRADIUS)
            {
                DrawImageOne = DrawingBrushs.WALLTOWALLRADIUS;
            }
            else if (str == Statics.MAXSTEERINGANGLE)
            {
                DrawImageOne = DrawingBrushs.MAXIMUMSTEERANGLE;
            }
            else if (str == Statics.MAXIMUMWHEELANGLE)
            {
                DrawImageOne = DrawingBrushs.MAXIMUMWHEELANGLE;
            }
            else DrawImageOne = null;
        }

        public override void Init(ISteeringData dataModel)
        {
            IsInitialized = false;
            if (ParentSettingsModelView != null)
                PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            // Created before base.Init. All three run SetAngleType, which stores the command
            // parameter in AngleFrom.
            SetCurbTypeCommand = new MiteroCommand(SetAngleType, Statics.CURBTOCURB, Glyphs.None, x => true);
            SetWallTypeCommand = new MiteroCommand(SetAngleType, Statics.WALLTOWALLRADIUS, Glyphs.None, x => true);
            SetWheelAngleTypeCommand = new MiteroCommand(SetAngleType, Statics.MAXIMUMWHEELANGLE, Glyphs.None, x => true);
            base.Init(dataModel);
            CalculateMaxSteeringAngle = ContextData.CalculateMaxSteeringAngle;
            AngleFrom = ContextData.AngleFrom;
            // An empty stored choice defaults to curb-to-curb.
            if (string.IsNullOrEmpty(AngleFrom)) AngleFrom = Statics.CURBTOCURB;
            // The max steering angle is read through ReadMaxSteeringAngle and written back through
            // SetMaxSteeringAngle, not as a plain property. Like the radii, it keeps its current
            // text when its name equals UpdatedName.
            MaximumSteeringAngle = UpdatedName != nameof(MaximumSteeringAngle) ? DigitalEx.ConvertString(ContextData.ReadMaxSteeringAngle(), decimalPoints: 3) : MaximumSteeringAngle;
            // Lock times are always reloaded from the data model, even when UpdatedName names one
            // of them.
            LockTimeForward = DigitalEx.ConvertString(ContextData.LockTimeForward, decimalPoints: 3);
            LockTimeReverse = DigitalEx.ConvertString(ContextData.LockTimeReverse, decimalPoints: 3);
            CurbToCurbRadius = UpdatedName != nameof(CurbToCurbRadius) ? DigitalEx.ConvertString(ContextData.CurbToCurbRadius, decimalPoints: 3) : CurbToCurbRadius;
            WallToWallRadius = UpdatedName != nameof(WallToWallRadius) ? DigitalEx.ConvertString(ContextData.WallToWallRadius, decimalPoints: 3) : WallToWallRadius;
            MaxWheelAngle = UpdatedName != nameof(MaxWheelAngle) ? DigitalEx.ConvertString(ContextData.MaxWheelAngle, decimalPoints: 3) : MaxWheelAngle;
            // The flags mirror AngleFrom: exactly one is set when it holds one of the three keys,
            // and none otherwise.
            SetCurbTypeCommand.IsDefault = AngleFrom == Statics.CURBTOCURB;
            SetWallTypeCommand.IsDefault = AngleFrom == Statics.WALLTOWALLRADIUS;
            SetWheelAngleTypeCommand.IsDefault = AngleFrom == Statics.MAXIMUMWHEELANGLE;
            // The handler is re-attached only when a parent exists, and IsInitialized turns true
            // after that.
            if (ParentSettingsModelView != null)
            {
                PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            }
            IsInitialized = true;
        }

        /// <summary>
        /// Steering loads the same fields for every unit, so both hooks do nothing.
        /// </summary>
        public override void InitializeTrailer()
        {
        }

        public override void InitializeVehicle()
        {
        }

        public override void Save()
        {
            UpdateValues();
            ContextData.Save();
        }

        public void SetAngleType(object x)
        {
            try
            {
                // A null parameter throws in ToString; the exception is swallowed and AngleFrom
                // keeps its value. The IsDefault flags set in Init are not updated here.
                AngleFrom = x.ToString();
            }
            catch (Exception) { }
        }

        public override void UpdateValues()
        {
            // Text fields go back through DigitalEx.ConvertDouble, while AngleFrom and the
            // calculate flag are copied unchanged.
            ContextData.CalculateMaxSteeringAngle = CalculateMaxSteeringAngle;
            ContextData.LockTimeForward = DigitalEx.ConvertDouble(LockTimeForward);
            ContextData.LockTimeReverse = DigitalEx.ConvertDouble(LockTimeReverse);
            ContextData.CurbToCurbRadius = DigitalEx.ConvertDouble(CurbToCurbRadius);
            ContextData.WallToWallRadius = DigitalEx.ConvertDouble(WallToWallRadius);
            ContextData.MaxWheelAngle = DigitalEx.ConvertDouble(MaxWheelAngle);
            ContextData.AngleFrom = AngleFrom;
            ContextData.SetMaxSteeringAngle(DigitalEx.ConvertDouble(MaximumSteeringAngle));
        }

        #endregion Public Methods
    }
}
