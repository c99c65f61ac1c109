/*
 * Header control with a bindable Title dependency property. The inner layout binds to the control
 * itself, while the control's own DataContext stays free to inherit from its parent.
 */
using Mitero.WPF.Controls.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SharedControls;

public partial class DialogHeader : MiteroUserControl
{
    public DialogHeader()
    {
        InitializeComponent();

        // Only the layout element gets this control as its context, so XAML bindings inside the
        // header read Title and the user control's inherited DataContext is left alone.
        layout.DataContext = this;
    }

    public string Title
    {
        get { return (string)GetValue(TitleProperty); }

        set { SetValue(TitleProperty, value); }
    }

    /// <summary>
    /// When no Title is set, the header shows the metadata default "No Title mentioned".
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(DialogHeader), new PropertyMetadata("No Title mentioned", OnTitleChanged));

    private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }
}
