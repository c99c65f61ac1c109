/*
 * Hosts the turn prediction settings editor and binds it to the given view model after
 * InitializeComponent.
 */
using Mitero.WPF.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.TurnPrediction
{
    /// <summary>
    /// Interaction logic for TurnPredictionView.xaml
    /// </summary>
    public partial class TurnPredictionView : WPF.Controls.UserControls.MiteroUserControl
    {
        internal TurnPredictionView(TurnPredictionSettingsModelView turnPredictVM)
        {
            InitializeComponent();
            this.DataContext = turnPredictVM;
        }
    }
}
