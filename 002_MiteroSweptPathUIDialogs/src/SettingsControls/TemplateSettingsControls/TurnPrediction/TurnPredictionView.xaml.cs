/*
 * Shows the turn prediction tab; its bindings resolve against the model view once it is set as
 * DataContext after InitializeComponent.
 */
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.TurnPrediction
{
    /// <summary>
    /// Interaction logic for TurnPredictionView.xaml
    /// </summary>
    public partial class TurnPredictionView : MiteroUserControl
    {
        internal TurnPredictionView(TurnPredictionSettingsModelView turnPredictVM)
        {
            InitializeComponent();
            DataContext = turnPredictVM;
        }
    }
}
