/*
 * Shows a library's details as a WPF user control. Each constructor chains to the last one: the
 * parameterless one feeds in a DummyLibrary, and the interface one wraps the library in a
 * LibraryModelView with no parent. The last one binds the view model and sets IsNew from
 * canChangeType before InitializeComponent loads the XAML.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.WPF.Controls.UserControls;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.LibraryInfoControl
{
    /// <summary>
    /// Interaction logic for LibraryInfoDialog.xaml
    /// </summary>
    public partial class LibraryInfoDialog: MiteroUserControl
    {
        internal LibraryInfoDialog(): this(new Dialogs.VehicleLibraryControl.Dummies.DummyLibrary(), true)
        {
        }

        internal LibraryInfoDialog(UIContext.IModels.ILibrary context, bool canChangeType):
            this(context.ToModelView<LibraryModelView>(null), canChangeType)
        {
        }

        internal LibraryInfoDialog(LibraryModelView context, bool canChangeType)
        {
            DataContext = context;
            context.IsNew = canChangeType;
            InitializeComponent();
        }
    }
}
