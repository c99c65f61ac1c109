/*
 * Code-behind that sets the supplied view model as DataContext before loading the XAML, so
 * bindings resolve against it.
 */
using System.Windows.Controls;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.HorizontalSettings
{
	public partial class AnalysisSettingsView : MiteroUserControl
	{
		internal AnalysisSettingsView(ModelViewBase context)
		{
			DataContext = context;
			InitializeComponent();
		}
	}
}
