/*
 * Code-behind for a user control whose constructor only loads its XAML layout.
 */
using Mitero.WPF.Controls.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.Views
{
	public partial class CreateTemplateDialog : MiteroUserControl
	{
		public CreateTemplateDialog()
		{
			InitializeComponent();
		}

	}
}
