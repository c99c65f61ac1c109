/*
 * Code-behind for the animation dialog: it wraps the context in an AnimationDialogViewModel and
 * sets it as DataContext before InitializeComponent loads the XAML; the parameterless constructor
 * supplies a simulated context.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.AnimationControl.Dummies;
using Mitero.SweptPathUI.Dialogs.AnimationControl.ViewModels;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.DebuggingMethods;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.AnimationControl
{
    public partial class AnimationDialog : MiteroUserControl
    {
        public AnimationDialog(IAnimationDialogContext context)
        {
            DataContext = context.ToModelView<AnimationDialogViewModel>();
            InitializeComponent();

        }

        internal AnimationDialog() : this(new DummyAnimationDialogContext())
        {
        }

    }
}
