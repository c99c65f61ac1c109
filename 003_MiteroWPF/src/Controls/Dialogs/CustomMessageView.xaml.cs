/*
 * Hosts the message dialog's content and creates its own view model as DataContext.
 */
using System.Windows;
using Mitero.WPF.Controls.UserControls;

namespace Mitero.WPF.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomMessageView.xaml
    /// </summary>
    public partial class CustomMessageView : MiteroUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomMessageView"/> class.
        /// </summary>
        public CustomMessageView()
        {
            // Set before InitializeComponent, so bindings created while the XAML loads already
            // find the view model.
            DataContext = new CustomMessageViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public CustomMessageViewModel ViewModel
        {
            // A typed view of the same DataContext; it is null if a host replaces DataContext with
            // another type.
            get { return DataContext as CustomMessageViewModel; }
        }
    }
}
