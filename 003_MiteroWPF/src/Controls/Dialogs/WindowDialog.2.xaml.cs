/*
 * Hosts any FrameworkElement as a window's content, with the shared style resources and a 15-unit
 * margin on the element. IsClosing is set when closing starts, before base handlers run, and
 * IsClosed is set after the base OnClosed, so callers can check where the window is in its
 * lifecycle. Escape closes the window only through QC.RunOnDeveloperMachine, and a left mouse
 * press anywhere on the window drags it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Mitero.WPF.Helpers.DebuggingMethods;

namespace Mitero.WPF.Controls.Dialogs;

/// <summary>
/// Interaction logic for WindowDialog.xaml
/// </summary>
public partial class WindowDialog : Window
{
    public bool IsClosed { get; private set; }

    public bool IsClosing { get; private set; }

    public IntPtr OwnerHandle { get; set; }

    #region Constructors

    public WindowDialog(FrameworkElement control)
    {
        InitializeComponent();

        Resources = MiteroStyleGlobals.StyleResources;

        //default the windows margin to 15
        control.Margin = new(15);
        Content = control;
    }

    #endregion Constructors

    #region Protected Methods

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        IsClosed = true;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        IsClosing = true;

        base.OnClosing(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        QC.RunOnDeveloperMachine(() =>
        {
            if (e.Key is Key.Escape)
            {
                Close();
            }
        });
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);

        DragMove();
    }

    #endregion Protected Methods
}
