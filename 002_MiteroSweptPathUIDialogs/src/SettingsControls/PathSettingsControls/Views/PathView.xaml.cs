/*
 * A reusable folder field whose inner layout binds to this control's own header, path and
 * browse-command properties, while the control's inherited DataContext is expected to be a
 * SweptSettingViewModel. When Path changes from one non-empty value to another, the header text
 * chooses which folder check runs on the view model's ContextData. A failed check warns the user
 * and writes the old value back to the matching view model property. An accepted settings folder
 * makes the view model reload its templates.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ViewModels;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF;
using Mitero.WPF.Services;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettingsControls.Views
{
	public partial class PathView : MiteroUserControl
	{
		/// <summary>
		/// Static, so it is shared by every PathView; a path change arriving while any instance is
		/// still handling one is ignored.
		/// </summary>
		static bool updating = false;
		public PathView()
		{
			InitializeComponent();
			// Only the inner layout points at this control; the control's own DataContext stays
			// inherited, and OnPathChanged reads the view model from it.
			layout.DataContext = this;
		}

		public static readonly DependencyProperty BrowsCommandParameterProperty = DependencyProperty.Register("BrowsCommandParameter", typeof(object), typeof(PathView), new PropertyMetadata(null, new PropertyChangedCallback(OnBrowsCommandParameterChanged)));
		public static readonly DependencyProperty BrowsCommandProperty = DependencyProperty.Register("BrowseCommand", typeof(MiteroCommand), typeof(PathView), new PropertyMetadata(null, new PropertyChangedCallback(OnBrowsCommandChanged)));
		public static readonly DependencyProperty HeaderValueProperty = DependencyProperty.Register("HeaderValue", typeof(string), typeof(PathView), new PropertyMetadata("", new PropertyChangedCallback(OnHeaderValueChanged)));
		/// <summary>
		/// The default is an empty string, so the first non-empty value counts as an initial fill
		/// and is not checked.
		/// </summary>
		public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(string), typeof(PathView), new PropertyMetadata("", new PropertyChangedCallback(OnPathChanged)));

		public object BrowsCommandParameter
		{
			get => GetValue(BrowsCommandParameterProperty);
			set => SetValue(BrowsCommandParameterProperty, value);
		}
		public MiteroCommand BrowseCommand
		{
			get => (MiteroCommand)GetValue(BrowsCommandProperty);
			set => SetValue(BrowsCommandProperty, value);
		}
		public string HeaderValue
		{
			get => (string)GetValue(HeaderValueProperty);
			set => SetValue(HeaderValueProperty, value);
		}
		public string Path
		{
			get => (string)GetValue(PathProperty);
			set => SetValue(PathProperty, value);
		}


		private static void OnBrowsCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}
		private static void OnBrowsCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}
		private static void OnHeaderValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}
		/// <summary>
		/// Checks a newly chosen folder against the validator that matches HeaderValue. A bad
		/// folder shows a warning and the old path is restored; a good settings folder reloads
		/// templates.
		/// </summary>
		private static void OnPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Writing the old value back to the view model inside this callback can raise another
			// path change; the flag makes that nested call return at once.
			if (updating)
				return;
			updating = true;
			try
			{
				if (!string.IsNullOrEmpty(e.NewValue?.ToString()))
				{
					// Going from empty to a value is treated as the first load and accepted
					// unchecked; the finally block still clears the flag.
					if (string.IsNullOrEmpty(e.OldValue?.ToString()))
						return;

					var control = (PathView)d;
					var vm = control.DataContext as SweptSettingViewModel;
					var message = string.Empty;
					// If HeaderValue matches none of the three constants, message stays empty and
					// the new path is accepted without any reload.
					if (control.HeaderValue == Statics.SETTINGSDIRECTORY)
					{
						message = vm.ContextData.ValidateSettingsPath(e.NewValue.ToString());
					}
					else if (control.HeaderValue == Statics.VEHICLELIBRARYDIRECTORY)
					{
						message = vm.ContextData.ValidateVehicleLibPath(e.NewValue.ToString());
					}
					else if (control.HeaderValue == Statics.BLOCKSLIBRARYDIRECTORY)
					{
						message = vm.ContextData.ValidateBlocksLibPath(e.NewValue.ToString());
					}
					if (!string.IsNullOrEmpty(message))
					{
						// The view model's WindowHandle parents the warning.
						MiteroStyleGlobals.Msgservice.AlertUser(vm.WindowHandle, Statics.WARNING, message, MessageType.Warning);
						if (control.HeaderValue == Statics.SETTINGSDIRECTORY)
						{
							vm.TemplateSettingsPath = e.OldValue.ToString();
						}
						else if (control.HeaderValue == Statics.VEHICLELIBRARYDIRECTORY)
						{
							vm.VehicleLibraryPath = e.OldValue.ToString();
						}
						else if (control.HeaderValue == Statics.BLOCKSLIBRARYDIRECTORY)
						{
							vm.BlocksLibraryPath = e.OldValue.ToString();
						}
					}
					else if (control.HeaderValue == Statics.SETTINGSDIRECTORY)
					{
						// Only a new settings folder has replaced the model's templates.
						vm.LoadTemplates();
					}
				}

			}
			catch (Exception)
			{
			}
			finally
			{
				// Cleared even after the early return or a swallowed exception, so later changes
				// are not blocked.
				updating = false;
			}
		}

	}
}
