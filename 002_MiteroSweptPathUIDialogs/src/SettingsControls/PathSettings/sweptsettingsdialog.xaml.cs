/*
 * Builds a SweptSettingViewModel from SweptPathUIGlobals.SweptSettings and makes it the
 * DataContext before InitializeComponent, so bindings see a filled model when the XAML loads.
 * ViewModel casts it back, and returns null if DataContext has since been replaced by another
 * type.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ViewModels;
using Mitero.WPF.Controls.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings
{	public partial class SweptSettingsDialog : MiteroUserControl
	{
		public SweptSettingsDialog()
		{
			var viewmodel = new SweptSettingViewModel();
			viewmodel.Init(SweptPathUIGlobals.SweptSettings);
			DataContext = viewmodel;
			InitializeComponent();
		}
		internal SweptSettingViewModel ViewModel => DataContext as SweptSettingViewModel;
	}
}
