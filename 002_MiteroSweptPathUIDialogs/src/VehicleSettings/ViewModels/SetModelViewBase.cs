/*
 * Shared base for the settings view models that back the vehicle settings dialog. Its bindable
 * properties are stored through GetValue and SetValue, while IsBuiltIn, UnitLength and
 * ReleaseResources are read from the parent SettingsViewModel. Init runs the base setup, then
 * branches to vehicle or trailer initialization depending on the parent's context data.
 * DisplayErrors turns validation reports into property errors, and Dispose detaches the parent's
 * change handler.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels
{
	public abstract class SetModelViewBase<T, X> : ModelViewBase<T, X>, ISettingsModelView
		where X : ModelViewBase
	{
		#region Properties

		public bool CanChangeVehicletype
		{
			get => GetValue<bool>(nameof(CanChangeVehicletype));
			set => SetValue(value, nameof(CanChangeVehicletype));
		}

		public MiteroCommand ChangeImageCommand { get; set; }

		public DrawingBrush DrawImageOne
		{
			get => GetValue<DrawingBrush>(nameof(DrawImageOne));
			set => SetValue(value, nameof(DrawImageOne));
		}

		public DrawingBrush DrawImageTwo
		{
			get => GetValue<DrawingBrush>(nameof(DrawImageTwo));
			set => SetValue(value, nameof(DrawImageTwo));
		}

		public bool HasCL
		{
			get => GetValue<bool>(nameof(HasCL));
			set => SetValue(value, nameof(HasCL));
		}

		public bool HasCSL
		{
			get => GetValue<bool>(nameof(HasCSL));
			set => SetValue(value, nameof(HasCSL));
		}

		public bool HasCW
		{
			get => GetValue<bool>(nameof(HasCW));
			set => SetValue(value, nameof(HasCW));
		}

		public bool HasFOverhanging
		{
			get => GetValue<bool>(nameof(HasFOverhanging));
			set => SetValue(value, nameof(HasFOverhanging));
		}

		public bool HasLength
		{
			get => GetValue<bool>(nameof(HasLength));
			set => SetValue(value, nameof(HasLength));
		}

		/// <summary>
		/// Requires the parent to be a SettingsViewModel; unlike ReleaseResources there is no null
		/// fallback.
		/// </summary>
		public bool IsBuiltIn => ParentSettingsModelView.IsBuiltIn;

		public bool IsInitialized { get; set; }

		public bool IsSemiTrailerCar
		{
			get => GetValue<bool>(nameof(IsSemiTrailerCar));
			set => SetValue(value, nameof(IsSemiTrailerCar));
		}

		public bool IsVehicle
		{
			get => GetValue<bool>(nameof(IsVehicle));
			set => SetValue(value, nameof(IsVehicle));
		}

		/// <summary>
		/// The as-cast yields null when the parent is of another type.
		/// </summary>
		protected SettingsViewModel ParentSettingsModelView => ParentModelView as SettingsViewModel;

		/// <summary>
		/// Falls back to false when there is no settings parent.
		/// </summary>
		public override bool ReleaseResources => ParentSettingsModelView?.ReleaseResources ?? false;

		public string UnitLength => ParentSettingsModelView.UnitLength;

		/// <summary>
		/// Read from a static member, so every settings view shows the same value.
		/// </summary>
		public string UpdatedName => SettingsViewModel.UpdatedName;

		#endregion Properties

		#region Ctors

		protected SetModelViewBase()
		{
			CloseDialogCommand.Title = Statics.CANCEL;
		}

		#endregion Ctors

		#region Methods

		public abstract void ChangeImage(object x);

		protected override void FillContextCommands()
		{
			// The command can always execute and passes its parameter straight to the subclass's
			// ChangeImage.
			ChangeImageCommand = new MiteroCommand(ChangeImage, Statics.UNDEFINED, Glyphs.None, x => true);
		}

		public abstract void UpdateValues();

		#endregion Methods
	}

	/// <summary>
	/// Fixes the parent type to ModelViewBase and limits the data model to ISettingsData.
	/// </summary>
	public abstract class SetModelViewBase<T> : SetModelViewBase<T, ModelViewBase>
		where T : ISettingsData
	{
		#region Methods

		/// <summary>
		/// Returns true for null or empty input; otherwise adds one error per report under its
		/// property name and returns false, for example two reports give two AddError calls and
		/// false.
		/// </summary>
		public bool DisplayErrors(IEnumerable<IValidationReport> valReports)
		{
			if (valReports != null && valReports.Count() > 0)
			{
				foreach (var vr in valReports)
				{
					AddError(vr.PropertyName, vr.ErrorMessage);
				}

				return false;
			}

			return true;
		}

		public abstract void InitializeTrailer();

		public abstract void InitializeVehicle();

		public override void Dispose()
		{
			// Needs the parent to still be a SettingsViewModel, or the handler lookup fails before
			// base disposal.
			PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;

			base.Dispose();
		}

		public override void Init(T dataModel)
		{
			// The base initialization runs first, so the vehicle or trailer initializers run after
			// the base has handled the data model.
			base.Init(dataModel);
			// Vehicle or trailer is decided from the parent's context data, not from the data
			// model; exactly one initializer runs.
			IsVehicle = ParentSettingsModelView?.ContextData is IVehicle;

			if (IsVehicle)
			{
				InitializeVehicle();
				return;
			}

			InitializeTrailer();
		}

		protected DrawingBrush GetVehicleSideViewNoDim(string vehicleType)
		{
			// The no-dimension variants rely on the helper's default for its second argument.
			return VehicleUnitHelper.GetVehicleSideView(vehicleType);
		}

		protected DrawingBrush GetVehicleSideViewWithDim(string vehicleType)
		{
			return VehicleUnitHelper.GetVehicleSideView(vehicleType, true);
		}

		protected DrawingBrush GetVehicleTopViewWithDim(string vehicleType)
		{
			return VehicleUnitHelper.GetVehicleTopView(vehicleType, true);
		}

		protected DrawingBrush GetVehicleTopViewWithNoDim(string vehicleType)
		{
			return VehicleUnitHelper.GetVehicleTopView(vehicleType);
		}
		#endregion Methods
	}
}
