/*
 * Shows message boxes, input prompts and arbitrary controls inside WindowDialog windows, and
 * tracks which of those windows are open. Every show path ends in RequestShowWindow, which
 * restores a remembered placement when it is still visible and hooks Loaded and Closing. Loaded
 * pushes the window's handle onto windowHandles, and Closing saves the placement into the shared
 * settings and removes the handle. The stack therefore holds only dialogs that have loaded and not
 * yet closed.
 */
using Mitero.Shared;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Controls;
using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Utilities;
using System.Windows;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Keyboard = System.Windows.Input.Keyboard;
using Screen = System.Windows.Forms.Screen;

namespace Mitero.WPF.Services;

public class MessageService
{
    /// <summary>
    /// Holds the handles of open dialogs; Peek gives the most recently loaded one, which is used as
    /// a fallback owner.
    /// </summary>
    private Stack<IntPtr> windowHandles = [];

    public MessageService() => SetSettings(new MiteroUISettings());

    public void SetSettings(MiteroUISettings settings) => MiteroStyleGlobals.AppGlobals.AppUISettings = settings;

    public string AlertUser(IntPtr handle, string title, string message, MessageType messageType = MessageType.UnDefined)
    => AlertUser(handle, title, message, [Statics.OK], messageType);

    public T AlertUser<T>(IntPtr handle, string title, string message, IEnumerable<T> buttonNames, MessageType messageType = MessageType.UnDefined)
    => AlertUser(handle, title, message, buttonNames, messageType, 0, (FrameworkElement)null);

    public T AlertUser<T>(IntPtr handle, string title, string message, IEnumerable<T> buttonNames, MessageType messageType, IMiteroUserControl control)
    => AlertUser(handle, title, message, buttonNames, messageType, 0, control);

    public T AlertUser<T>(IntPtr handle, string title, string message, IEnumerable<T> buttonNames, MessageType messageType, double width, IMiteroUserControl control)
        => AlertUser(handle, title, message, buttonNames, messageType, width, control as FrameworkElement);

    /// <summary>
    /// Width is the larger of the requested width and the sub-control's width, or 450 when no
    /// control is given; for example, width 0 with a 600-wide control gives 600. The call blocks
    /// until the box closes, and the clicked button's value is cast to T.
    /// </summary>
    public T AlertUser<T>(IntPtr handle, string title, string message, IEnumerable<T> buttonNames, MessageType messageType, double width, FrameworkElement control)
    {
        var win = new CustomMessageView();
        var vm = win.ViewModel;
        win.Width = Math.Max(width, control?.Width ?? 450);
        vm.MessageSubView = control;
        vm.Message = message;
        vm.Title = title;
        // Only warnings and info change the glyph colour; other types keep the view's default.
        switch (messageType)
        {
            case MessageType.Warning:
                vm.GlyphColor = Assets.ResourceValues.SolidColorBrushs.ControlWarningBrush;
                break;

            case MessageType.Info:
                vm.GlyphColor = Assets.ResourceValues.SolidColorBrushs.ControlInfoBrush;
                break;
        }

        vm.AddButtons(buttonNames);
        vm.IconMessage = GetIcon(messageType);
        ShowWindow(win.ViewModel, win);
        _ = new ServiceReport() { Model = vm.ClickResult };
        return (T)vm.ClickResult;
    }

    public ServiceReport<string> AskForInput(IntPtr handle, string title, string message, string defaultMessage, IEnumerable<object> buttonNames)
    {
        var report = new ServiceReport<string>();
        var win = new CustomMessageView();

        var txt = new TaggedTextBox
        {
            TaggedText = string.Empty,
            Text = defaultMessage
        } as FrameworkElement;

        win.ViewModel.MessageSubView = txt;
        win.ViewModel.AddButtons(buttonNames);
        win.ViewModel.Title = title;
        win.ViewModel.Message = message;
        ShowWindow(win.ViewModel, win);

        // The last button counts as cancel unless it is the only one; for example, with OK and
        // Cancel, clicking OK returns the trimmed text and clicking Cancel reports failure.
        if (buttonNames.Count() == 1 || win.ViewModel.ClickResult != buttonNames.Last())
        {
            report.Model = (txt as TaggedTextBox).Text.Trim();
        }
        else
        {
            report.Failed("User canceled");
        }

        return report;
    }

    public Window GetRootWindow()
    {
        //From the bottom of stack ^
        var handle = windowHandles.Reverse().FirstOrDefault();
        // An empty stack yields IntPtr.Zero, so null is returned.
        if (handle != IntPtr.Zero)
        {
            return Mitero.WPF.Utilities.WindowsEx.GetWindow(handle);
        }

        return null;
    }

    public Window GetTopWindow()
    {
        // A stack enumerates from its top, so this is the most recently pushed handle.
        var handle = windowHandles.FirstOrDefault();
        if (handle != IntPtr.Zero)
        {
            return Mitero.WPF.Utilities.WindowsEx.GetWindow(handle);
        }

        return null;
    }

    public void HideAllDialogs()
    {
        // Hides by opacity instead of closing, so the windows stay open and keep their handles in
        // the stack; ShowAllDialogs sets the opacity back to 1.
        foreach (var item in windowHandles)
        {
            var d = Mitero.WPF.Utilities.WindowsEx.GetWindow(item);
            if (d != null)
            {
                d.Opacity = 0;
            }
        }
    }

    public void ShowAllDialogs()
    {
        foreach (var item in windowHandles)
        {
            var d = Mitero.WPF.Utilities.WindowsEx.GetWindow(item);
            if (d != null)
            {
                d.Opacity = 1;
            }
        }
    }

    /// <summary>
    /// The owner is the handle stored in the control's view model, which WinDia_Loaded sets to the
    /// window that hosts that control.
    /// </summary>
    public bool? ShowWindow(MiteroUserControl control)
    {
        WindowDialog winDialog = null;
        return ShowWindow(control.ViewModel.WindowHandle, control, ref winDialog);
    }

    public bool? ShowWindow(IModelView modelView, MiteroUserControl control)
    {
        WindowDialog winDialog = null;
        return ShowWindow(modelView.WindowHandle, control, ref winDialog);
    }

    public bool? ShowWindow(IntPtr parentWindow, FrameworkElement control)
    {
        WindowDialog winDialog = null;
        return ShowWindow(parentWindow, control, ref winDialog);
    }

    public bool? ShowWindow(IntPtr parentWindow, FrameworkElement control, ref WindowDialog winDia)
    {
        winDia = new WindowDialog(control);
        winDia.OwnerHandle = parentWindow;
        // An invalid parent falls back to the newest open dialog, so nested dialogs centre over
        // one another; with no valid owner at all, the window is centred on screen. OwnerHandle
        // keeps the handle as it was passed.
        if (!Mitero.WPF.Utilities.WindowsEx.IsValidWindowHandle(parentWindow) && windowHandles.Any()) parentWindow = windowHandles.Peek();

        if (!Mitero.WPF.Utilities.WindowsEx.IsValidWindowHandle(parentWindow))
        {
            winDia.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        else
        {
            Mitero.WPF.Utilities.WindowsEx.SetWPFOwnerWindowFor(parentWindow, winDia);
            winDia.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        return RequestShowWindow(winDia);

    }

    public void ShowWindowModless(IntPtr parentWindow, FrameworkElement control, ref WindowDialog winDia)
    {
        winDia = new WindowDialog(control);
        // Unlike the modal path, only a zero handle triggers the fallback. A non-zero handle that
        // is no longer valid goes straight to screen centring, and OwnerHandle is set only when an
        // owner is used.
        if (parentWindow == IntPtr.Zero && windowHandles.Any()) parentWindow = windowHandles.Peek();

        if (!Mitero.WPF.Utilities.WindowsEx.IsValidWindowHandle(parentWindow))
        {
            winDia.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        else
        {
            Mitero.WPF.Utilities.WindowsEx.SetWPFOwnerWindowFor(parentWindow, winDia);
            winDia.OwnerHandle = parentWindow;
            winDia.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        RequestShowWindow(winDia, true);

    }
    #region Private Methods

    private Glyphs GetIcon(MessageType messageType)
    {
        // Warning and Info share the warning glyph, UnDefined and Error get the empty glyph, and
        // any other type gets the close glyph.
        Glyphs glyph = Glyphs.empty;
        switch (messageType)
        {
            case MessageType.Warning:
            case MessageType.Info:
                glyph = Glyphs.warning;
                break;

            case MessageType.UnDefined:
            case MessageType.Error:
                break;

            default:
                glyph = Glyphs.close;
                break;
        }
        return glyph;
    }

    private bool IsWindowOnScreen(DialogSet winDia)
    {
        // Only the top-left corner is tested, truncated to whole pixels. For example, a saved Left
        // of -1500 and Top of 200 counts as on screen only while some display's bounds reach
        // negative X, such as a monitor placed left of the primary.
        var screen = Screen.AllScreens.FirstOrDefault(s =>
             s.Bounds.Contains(new System.Drawing.Point((int)winDia.Left, (int)winDia.Top)));

        if (screen == null)
            return false;
        return true;
    }

    private bool? RequestShowWindow(WindowDialog winDia, bool modless = false)
    {
        var allScreens = Screen.AllScreens;
        // Content that is not a MiteroUserControl gives a null key and therefore no saved
        // placement.
        var setting = MiteroStyleGlobals.AppGlobals.AppUISettings.GetValue((winDia.Content as MiteroUserControl));

        // A dialog arriving with Manual placement is switched to screen centring, so Manual
        // afterwards means a restored placement was applied.
        if (winDia.WindowStartupLocation == WindowStartupLocation.Manual)
            winDia.WindowStartupLocation = WindowStartupLocation.CenterScreen;

        // A saved placement is reused only for the same content type, only when Left plus Top is
        // not zero, and only when its corner lies on a connected screen. Otherwise the centring
        // chosen earlier stands, so a saved Left and Top of 0 and 0, or of -100 and 100, are both
        // ignored.
        if (setting != null && setting.DialogType == winDia.Content.GetType().Name && (setting.Left + setting.Top) != 0 && IsWindowOnScreen(setting))
        {
            winDia.Left = setting.Left;
            winDia.Top = setting.Top;
            winDia.Width = setting.Width;
            winDia.Height = setting.Height;
            winDia.WindowStartupLocation = WindowStartupLocation.Manual;
        }

        // The handlers are attached before showing so Loaded can register the handle and Closing
        // can save the placement; each handler detaches itself the first time it runs.
        winDia.ShowInTaskbar = false;
        winDia.Loaded += WinDia_Loaded;
        winDia.Closing += WinDia_Closing;
        try
        {
            if (modless)
            {
                winDia.Show();
                return true;
            }
            else
            {
                return winDia.ShowDialog();
            }

            
        }
        catch (Exception ex)
        {
            // Any failure to show ends with a best-effort close and a false result, and errors
            // from that close are ignored.
            try
            {
                winDia?.Close();
            }
            catch (Exception)
            {

            }
            
            _ = ex;
        }
        return false;
    }

    private void WinDia_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var w = (sender as WindowDialog);
        w.Closing -= WinDia_Closing;
        // Message boxes get their close command run with the window's result, or false when none
        // was set.
        var vm = (w.Content as MiteroUserControl)?.DataContext as CustomMessageViewModel;
        if (vm != null)
        {
            vm.CloseDialogCommand.Execute(w.DialogResult ?? false);
        }

        // The placement is saved here while the window still has its final position and size.
        MiteroStyleGlobals.AppGlobals.AppUISettings.AddValue(w);

        // A Stack has no Remove, so the stack is rebuilt from a list that lacks this window's
        // handle.
        var l = windowHandles.Reverse().ToList();
        l.Remove(w.Handle());
        windowHandles = new(l);
    }

    private void WinDia_Loaded(object sender, RoutedEventArgs e)
    {
        var w = (sender as WindowDialog);
        w.Loaded -= WinDia_Loaded;
        // The hosted control's view model receives its window's handle, which
        // ShowWindow(MiteroUserControl) later uses as the owner for dialogs it opens.
        if ((w.Content as IMiteroUserControl) is IMiteroUserControl ctrl && ctrl.ViewModel != null)
            ctrl.ViewModel.WindowHandle = w.Handle();
        windowHandles.Push(w.Handle());
    }

    #endregion Private Methods
}
