/*
 * Edits a unit's steering settings as text: Init copies the steering data into string and bool
 * properties, and UpdateValues converts them back to doubles on the data object, which Save then
 * persists. Three commands pick the reference the steering angle is taken from (curb-to-curb,
 * wall-to-wall or maximum wheel angle), and their IsDefault flags show the current choice. While
 * Init runs, the parent settings view model's PropertyChanged handler is detached and
 * IsInitialized is false, so the reload does not reach the parent as edits.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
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
using static Mitero.WPF.Helpers.LanguageExtractor;
using static Statics.LanguageExtractor;
using static Mitero.WPF.MiteroStyleGlobals.Statics;
using Mitero.SweptPathUI.Dialogs.ReportGeneration.Model.Reports;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.SettingsView;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Wheels.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering;
using Mitero.UIContext.Models;
using Mitero.WPF.Assets.Fonts;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews
{
    internal class SteeringDataModelView : SetModelViewBase<ISteeringData>
    {
        public string AngleFrom
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public bool CalculateMaxSteeringAngle
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public string CurbToCurbRadius
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string LockTimeForward
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string LockTimeReverse
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string MaximumSteeringAngle
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string MaxWheelAngle
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public MiteroCommand SetCurbTypeCommand { get; set; }
        
        public ulong SettingsId
        {
            get => GetValue<ulong>();
            set => SetValue(value);
        }
        public MiteroCommand SetWallTypeCommand { get; set; }
        public MiteroCommand SetWheelAngleTypeCommand { get; set; }
        public override string Title => Statics.STEERING;
        public string WallToWallRadius
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        /// <summary>
        /// Maps a parameter name to its diagram: both lock-to-lock times share the forward-time
        /// drawing, and a null or unknown name clears the image.
        /// </summary>
        public override void ChangeImage(object x)
        {
            var t = x?.ToString();
            if (t == Statics.LOCKTOLOCKTIMEFORWARD || t == Statics.LOCKTOLOCKTIMEREVERSE)
                DrawImageOne = DrawingBrushs.LOCKTOLOCKTIMEFORWARD;
            else if (t == Statics.CURBTOCURB)
                DrawImageOne = DrawingBrushs.CURBTOCURBRADIUS;
            else if (t == Statics.WALLTOWALLRADIUS)
                DrawImageOne = DrawingBrushs.WALLTOWALLRADIUS;
            else if (t == Statics.MAXSTEERINGANGLE)
                DrawImageOne = DrawingBrushs.MAXIMUMSTEERANGLE;
            else if (t == Statics.MAXIMUMWHEELANGLE)
                DrawImageOne = DrawingBrushs.MAXIMUMWHEELANGLE;
            else
                DrawImageOne = null;
        }

        public override void Init(ISteeringData dataModel)
        {
            // Stays false until every field is reloaded, and the parent handler is reattached only
            // at the end.
            this.IsInitialized = false;

            // Detaching before a possible reattach keeps repeated Init calls from subscribing the
            // parent handler more than once.
            this.PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            // New commands are created on each Init, and each passes its own constant to
            // SetAngleType, which stores it in AngleFrom.
            this.SetCurbTypeCommand = new MiteroCommand(SetAngleType, Statics.CURBTOCURB, predicate: (x) => true);
            this.SetWallTypeCommand = new MiteroCommand(SetAngleType, Statics.WALLTOWALLRADIUS, predicate: (x) => true);
            this.SetWheelAngleTypeCommand = new MiteroCommand(SetAngleType, Statics.MAXIMUMWHEELANGLE, predicate: (x) => true);

            base.Init(dataModel);
            CalculateMaxSteeringAngle = ContextData.CalculateMaxSteeringAngle;
            AngleFrom = ContextData.AngleFrom;
            // An empty or null stored reference falls back to curb-to-curb, so one of the three
            // commands below is marked as the default.
            if (string.IsNullOrEmpty(this.AngleFrom))
                this.AngleFrom = Statics.CURBTOCURB;

            // UpdatedName names the property the user last edited; that property keeps its current
            // text and the others reload from the data. For example, if UpdatedName is
            // "CurbToCurbRadius", the typed radius survives the reload while MaxWheelAngle is read
            // again. The lock times have no such guard and are always reloaded.
            MaximumSteeringAngle = UpdatedName != nameof(MaximumSteeringAngle) ? this.ContextData.ReadMaxSteeringAngle().ConvertString() : MaximumSteeringAngle;
            LockTimeForward = ContextData.LockTimeForward.ConvertString();
            LockTimeReverse = ContextData.LockTimeReverse.ConvertString();
            CurbToCurbRadius = UpdatedName != nameof(CurbToCurbRadius) ? ContextData.CurbToCurbRadius.ConvertString() : CurbToCurbRadius;
            WallToWallRadius = UpdatedName != nameof(WallToWallRadius) ? ContextData.WallToWallRadius.ConvertString() : WallToWallRadius;
            MaxWheelAngle = UpdatedName != nameof(MaxWheelAngle) ? ContextData.MaxWheelAngle.ConvertString() : MaxWheelAngle;
            // The three tests compare against distinct constants, so at most one command is
            // flagged; an AngleFrom set to another value flags none.
            SetCurbTypeCommand.IsDefault = this.AngleFrom == Statics.CURBTOCURB;
            SetWallTypeCommand.IsDefault = this.AngleFrom == Statics.WALLTOWALLRADIUS;
            SetWheelAngleTypeCommand.IsDefault = this.AngleFrom == Statics.MAXIMUMWHEELANGLE;

            if (ParentSettingsModelView != null)
                this.PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;

            this.IsInitialized = true;
        }

        /// <summary>
        /// Steering has no trailer-specific or vehicle-specific fields, so both hooks do nothing.
        /// </summary>
        public override void InitializeTrailer()
        {

        }

        public override void InitializeVehicle()
        {

        }

        public override void Save()
        {
            // Values are pushed first so that ContextData.Save stores what is on screen rather
            // than what was last loaded.
            UpdateValues();
            ContextData.Save();
        }

        public void SetAngleType(object x)
        {
            // A null parameter makes ToString throw; the exception is swallowed and AngleFrom
            // keeps its previous value.
            try
            {
                this.AngleFrom = x.ToString();

            }
            catch (Exception ex) { }
        }

        public override void UpdateValues()
        {
            // Writes every field back, with the text fields converted by ConvertDouble.
            ContextData.CalculateMaxSteeringAngle = this.CalculateMaxSteeringAngle;
            ContextData.LockTimeForward = LockTimeForward.ConvertDouble();
            ContextData.LockTimeReverse = LockTimeReverse.ConvertDouble();
            ContextData.CurbToCurbRadius = CurbToCurbRadius.ConvertDouble();
            ContextData.WallToWallRadius = WallToWallRadius.ConvertDouble();
            ContextData.MaxWheelAngle = MaxWheelAngle.ConvertDouble();
            ContextData.AngleFrom = AngleFrom;
            // The maximum steering angle goes through SetMaxSteeringAngle, matching
            // ReadMaxSteeringAngle in Init, rather than through a plain property.
            ContextData.SetMaxSteeringAngle(MaximumSteeringAngle.ConvertDouble());
        }
    }
}
