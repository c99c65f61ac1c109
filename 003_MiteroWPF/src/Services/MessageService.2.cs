using Mitero.WPF.Assets;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Controls;
using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Utilities;
using Mitero.Shared;
using Mitero.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;

namespace Mitero.WPF.Services
{
    /// <summary>
    /// Manages display of messages and dialogs within the WPF application,
    /// providing user interactions and responses through a centralized service.
    /// </summary>
    public class MessageService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageService"/> class.
        /// </summary>
        public MessageService()
        {
            // Dialog settings are per service instance, while the values they read live on the
            // static settings instance.
            _AppSettings = new SweptPathSettings();
        }

        /// <summary>
        /// Holds the dialog position lookup and save helper used when showing and closing dialogs.
        /// </summary>
        private SweptPathSettings _AppSettings;

        /// <summary>
        /// Gets or sets the stack of window handles representing the hierarchy of open dialogs.
        /// </summary>
        /// <notes>
        /// Here we will only track dialogs that have a Parent/Owner Handle, which will be display with thease options [GetTopWindow,GetRootWindow].
        /// </notes>
        private Stack<IntPtr> windowHandles = new Stack<IntPtr>();

        /// <summary>
        /// Alerts the user with a message without requiring additional response options.
        /// </summary>
        /// <param name="handle">Window handle of the owner window.</param>
        /// <param name="title">Title of the message box.</param>
        /// <param name="message">Message content.</param>
        /// <param name="messageType">Type of message to be displayed, influencing its appearance.</param>
        public void AlertUser(IntPtr handle, String title, String message, MessageType messageType = MessageType.UnDefined)
        {
            // A single OK button; the returned click result is discarded.
            AlertUser(handle, title, message, new[] { Statics.OK }, messageType);
        }

        /// <summary>
        /// Presents the user with a message and a set of response options, returning the user's selected option.
        /// </summary>
        /// <param name="handle">Window handle of the owner window.</param>
        /// <param name="title">Title of the message box.</param>
        /// <param name="message">Message content.</param>
        /// <param name="buttonNames">Collection of button names that the user can select to respond.</param>
        /// <param name="messageType">Type of message to be displayed, influencing its appearance.</param>
        /// <returns>The user's response as a descriptor of the clicked button.</returns>
        public T AlertUser<T>(IntPtr handle, String title, String message, IEnumerable<T> buttonNames, MessageType messageType)
        {
            return AlertUser(handle, title, message, buttonNames, messageType, 0, null);
        }

        /// <summary>
        /// Presents the user with a message and a set of response options, returning the user's selected option.
        /// </summary>
        /// <param name="handle">Window handle of the owner window.</param>
        /// <param name="title">Title of the message box.</param>
        /// <param name="message">Message content.</param>
        /// <param name="buttonNames">Collection of button names that the user can select to respond.</param>
        /// <param name="messageType">Type of message to be displayed, influencing its appearance.</param>
        /// <param name="control">Additional UI control to be displayed within the message box.</param>
        /// <returns>The user's response as a descriptor of the clicked button.</returns>
        public T AlertUser<T>(IntPtr handle, String title, String message, IEnumerable<T> buttonNames, MessageType messageType, IMiteroUserControl control)
        {
            return AlertUser(handle, title, message, buttonNames, messageType, 0, control);
        }

        /// <summary>
        /// Presents the user with a message and a set of response options, with specified width and optional UI control,
        /// returning the user's selected option.
        /// </summary>
        /// <param name="handle">Window handle of the owner window.</param>
        /// <param name="title">Title of the message box.</param>
        /// <param name="message">Message content.</param>
        /// <param name="buttonNames">Collection of button names that the user can select to respond.</param>
        /// <param name="messageType">Type of message to be displayed, influencing its appearance.</param>
        /// <param name="width">Specifies the width of the message box.</param>
        /// <param name="control">Specifies user control that can be rendered into the message box, allowing embedded interaction.</param>
        /// <returns>The user's response as a descriptor of the clicked button.</returns>
        public T AlertUser<T>(IntPtr handle, String title, String message, IEnumerable<T> buttonNames, MessageType messageType, Double width, IMiteroUserControl control)
        {
            var alert = new CustomMessageView();
            var viewmodel = alert.ViewModel;
            // Width is the larger of the request and the embedded control's width, defaulting to
            // 450; e.g. request 300 with a 520-wide control gives 520.
            width = Math.Max(width, ((FrameworkElement)control)?.Width ?? 450);
            alert.Width = width;
            viewmodel.MessageSubView = control as FrameworkElement;
            viewmodel.Message = message;
            viewmodel.Title = title;
            switch (messageType)
            {
                case MessageType.Warning:
                    viewmodel.GlyphColor = ResourceValues.SolidColorBrushs.ControlWarningBrush;
                    break;
                case MessageType.Info:
                    viewmodel.GlyphColor = ResourceValues.SolidColorBrushs.ControlInfoBrush;
                    break;
                case MessageType.UnDefined:
                    break;
                case MessageType.Error:
                    break;
            }

            // Buttons are added before the window is shown, since ShowWindow blocks until it
            // closes.
            viewmodel.AddButtons<T>(buttonNames);
            viewmodel.IconMessage = GetIcon(messageType);
            ShowWindow(alert.ViewModel, alert);
            var serviceReport = new ServiceReport() { Model = viewmodel.ClickResult };
            // The click result is cast back to T, so buttons must be of the requested type or the
            // cast throws.
            return (T)viewmodel.ClickResult;
        }

        /// <summary>
        /// Displays a dialog prompting the user for input.
        /// </summary>
        /// <param name="handle">The window handle of the owner window.</param>
        /// <param name="title">The title of the input dialog.</param>
        /// <param name="message">The message to be displayed in the dialog.</param>
        /// <param name="defaultMessage">The default text to appear in the input box.</param>
        /// <param name="buttonNames">A collection of buttons for the dialog.</param>
        /// <returns>An <see cref="IServiceReport"/> containing the user input or button response.</returns>
        public IServiceReport AskForInput(IntPtr handle, String title, String message, String defaultMessage, IEnumerable<Object> buttonNames)
        {
            var serviceReport = new ServiceReport();
            var alert = new CustomMessageView();
            var inputTextbox = new TaggedTextBox();
            inputTextbox.TaggedText = String.Empty;
            inputTextbox.Text = defaultMessage;
            alert.ViewModel.MessageSubView = inputTextbox;
            alert.ViewModel.AddButtons<Object>(buttonNames);
            alert.ViewModel.Title = title;
            alert.ViewModel.Message = message;
            ShowWindow(alert.ViewModel, alert);
            // With one button any click returns the text; with several, the last button is treated
            // as cancel and yields an empty report.
            if (buttonNames.Count() == 1 || alert.ViewModel.ClickResult != buttonNames.Last())
            {
                serviceReport.Model = inputTextbox.Text;
            }
            return serviceReport;
        }

        /// <summary>
        /// Retrieves the root window associated with the latest generated dialog.
        /// </summary>
        /// <returns>The root window if available, or null if no dialog is active.</returns>
        public Window GetRootWindow()
        {
            // Stack enumeration runs newest first, so reversing puts the earliest dialog first.
            var hwmd = windowHandles.Reverse().FirstOrDefault();
            // An empty stack gives IntPtr.Zero, which maps to null.
            if (hwmd != IntPtr.Zero)
            {
                return WindowsEx.GetWindow(hwmd);
            }
            return null;
        }

        /// <summary>
        /// Retrieves the top window currently displayed as a dialog.
        /// </summary>
        /// <returns>The top window if available, or null if no dialog is active.</returns>
        public Window GetTopWindow()
        {
            // The first element enumerated is the most recently pushed dialog.
            var hwmd = windowHandles.FirstOrDefault();
            if (hwmd != IntPtr.Zero)
            {
                return WindowsEx.GetWindow(hwmd);
            }
            return null;
        }

        /// <summary>
        /// Hides all dialogs by setting their opacity to zero.
        /// </summary>
        public void HideAllDialogs()
        {
            foreach (var item in windowHandles)
            {
                var dialog = WindowsEx.GetWindow(item);
                if (dialog != null)
                {
                    // Opacity hides dialogs without closing them, so their handles stay tracked.
                    dialog.Opacity = 0;
                }
            }
        }

        /// <summary>
        /// Reveals all dialogs by restoring their opacity.
        /// </summary>
        public void ShowAllDialogs()
        {
            foreach (var item in windowHandles)
            {
                var dialog = WindowsEx.GetWindow(item);
                if (dialog != null)
                {
                    dialog.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Displays a dialog based on the provided view model and UI control.
        /// </summary>
        /// <param name="modelView">The view model associated with the dialog.</param>
        /// <param name="control">The UI control to be displayed within the dialog.</param>
        /// <returns>A boolean value indicating the dialog result, typically true if the dialog is accepted, otherwise false or null.</returns>
        public Boolean? ShowWindow(IModelView modelView, MiteroUserControl control)
        {
            WindowDialog winDia = null;
            return ShowWindow(modelView.WindowHandle, control, ref winDia);
        }

        /// <summary>
        /// Displays a dialog owned by a specified window, using a given graphical UI control, and returns the dialog result.
        /// </summary>
        /// <param name="parentWindow">The handle of the parent window that owns the dialog.</param>
        /// <param name="control">The UI control to be displayed in the dialog.</param>
        /// <returns>A boolean value indicating the dialog result, typically true if the dialog is accepted, otherwise false or null.</returns>
        public Boolean? ShowWindow(IntPtr parentWindow, FrameworkElement control)
        {
            WindowDialog winDia = null;
            return ShowWindow(parentWindow, control, ref winDia);
        }

        /// <summary>
        /// Displays a dialog with a specific window parent reference and a user control, adjusting the position and properties of the dialog
        /// based on saved user settings and customized dialog behavior.
        /// </summary>
        /// <param name="parentWindow">The handle of the parent window that the dialog will be owned by.</param>
        /// <param name="control">The wpf control to be contained within the dialog.</param>
        /// <param name="winDia">A reference to the dialog window instance; assigned the new dialog window instance if passed null.</param>
        /// <returns>A boolean value indicating the dialog result, typically true if the dialog is accepted, otherwise false or null.</returns>
        public Boolean? ShowWindow(IntPtr parentWindow, FrameworkElement control, ref WindowDialog winDia)
        {
            // A new window is always created, replacing whatever winDia held.
            winDia = new WindowDialog(control);
            winDia.OwnerHandle = parentWindow;
            // An invalid parent falls back to the most recent tracked dialog, so nested prompts
            // stay on top of it.
            if (!parentWindow.IsValidWindowHandle() && windowHandles.Any())
            {
                parentWindow = windowHandles.Peek();
            }
            if (!parentWindow.IsValidWindowHandle())
            {
                winDia.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowsEx.SetWPFOwnerWindowFor(parentWindow, winDia);
                winDia.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // The startup location chosen here is kept by RequestShowWindow, and only restored
            // settings change it.
            return RequestShowWindow(winDia, false);
        }

        /// <summary>
        /// Displays a modeless dialog attached to a specific window and containing a given WPF user control within it.
        /// </summary>
        /// <param name="parentWindow">The handle of the parent window that the dialog will be owned by. It sets the dialog's owner so that the dialog's behavior is tied to the parent window.</param>
        /// <param name="control">The WPF user control to be displayed within the dialog. This control will be embedded into the dialog to provide its functionality or interface.</param>
        /// <param name="winDia">A reference to the dialog window instance; assigned the new dialog window instance if passed null.</param>
        public void ShowWindowModless(IntPtr parentWindow, FrameworkElement control, ref WindowDialog winDia)
        {
            winDia = new WindowDialog(control);
            // Unlike the modal path, only a zero handle falls back to the tracked dialog.
            if (parentWindow == IntPtr.Zero && windowHandles.Any())
            {
                parentWindow = windowHandles.Peek();
            }
            if (!parentWindow.IsValidWindowHandle())
            {
                winDia.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowsEx.SetWPFOwnerWindowFor(parentWindow, winDia);
                winDia.OwnerHandle = parentWindow;
                winDia.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            RequestShowWindow(winDia, true);
        }

        /// <summary>
        /// Determines the appropriate icon to be displayed based on the message type.
        /// </summary>
        /// <param name="messageType">The type of the message.</param>
        /// <returns>An enum Glyphs representing the icon corresponding to the message type.</returns>
        private Glyphs GetIcon(MessageType messageType)
        {
            Glyphs result = Glyphs.empty;
            switch (messageType)
            {
                case MessageType.Warning:
                case MessageType.Info:
                    // Warning and Info share the warning glyph; any value not listed gets the
                    // close glyph.
                    result = Glyphs.warning;
                    break;
                case MessageType.UnDefined:
                    break;
                case MessageType.Error:
                    break;
                default:
                    result = Glyphs.close;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Determines if a window is positioned within the bounds of any screen.
        /// </summary>
        /// <param name="winDia">The dialog settings specifying the position.</param>
        /// <returns>Whether the window is on any screen or not.</returns>

        private Boolean IsWindowOnScreen(DialogSet winDia)
        {
            // Only the top-left corner is tested; a window whose corner is on a screen counts as
            // on screen.
            if (Screen.AllScreens.FirstOrDefault(s => s.Bounds.Contains(new System.Drawing.Point((int)winDia.Left, (int)winDia.Top))) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Manages the process of requesting and displaying a dialog window, considering user-specific settings and screen configurations.
        /// </summary>
        /// <param name="winDia">The dialog window to display, enriched with user interface elements and event hooks.</param>
        /// <param name="modless">Indicates whether the dialog should be shown as a modeless dialog for asynchronous operation.</param>
        /// <returns>Returns a nullable boolean, indicating the dialog result (true if accepted, false otherwise) or true if modeless.</returns>
        private Boolean? RequestShowWindow(WindowDialog winDia, Boolean modless = false)
        {
            var screens = Screen.AllScreens;
            // The setting is looked up by content type; content that is not a MiteroUserControl
            // fails inside that lookup.
            var settingDialogObject = _AppSettings.GetDialogSetting<MiteroUserControl>(winDia.Content as MiteroUserControl);
            // Keeps the owner-centred location set by callers unless saved bounds are applied
            // below.
            if (winDia.WindowStartupLocation != WindowStartupLocation.CenterOwner)
                winDia.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (settingDialogObject != null && settingDialogObject.DialogType == winDia.Content.GetType().Name)
            {
                // A zero sum of left and top is taken as never saved; a set on a screen no longer
                // attached is ignored.
                if (settingDialogObject.Left + settingDialogObject.Top != 0 && IsWindowOnScreen(settingDialogObject))
                {
                    winDia.Left = settingDialogObject.Left;
                    winDia.Top = settingDialogObject.Top;
                    winDia.Width = settingDialogObject.Width;
                    winDia.Height = settingDialogObject.Height;
                    winDia.WindowStartupLocation = WindowStartupLocation.Manual;
                }
            }

            winDia.ShowInTaskbar = false;
            // Handlers are attached before showing, since Loaded and Closing fire during Show or
            // ShowDialog.
            winDia.Loaded += WinDia_Loaded;
            winDia.Closing += WinDia_Closing;

            if (modless)
            {
                winDia.Show();
                // Modeless dialogs return at once with true, not a dialog result.
                return true;
            }
            else
            {
                return winDia.ShowDialog();
            }
        }

        /// <summary>
        /// Handles the closing event of a dialog window, performing clean-up and dialog result processing.
        /// </summary>
        /// <param name="sender">The source of the event, expected to be a dialog window instance.</param>
        /// <param name="e">Event data that includes the dialog result and other relevant information.</param>
        private void WinDia_Closing(object sender, CancelEventArgs e)
        {
            var dia = sender as WindowDialog;
            // Unsubscribed first so a re-entrant close does not process the window twice.
            dia.Closing -= WinDia_Closing;
            var modelView = (dia.Content as MiteroUserControl)?.DataContext as Helpers.Commons.ModelViewBase;

            // An unset dialog result is passed to the view model as false.
            modelView?.CloseDialogCommand.Execute(dia.DialogResult ?? false);
            // Bounds are saved while the window still has its final size and position.
            _AppSettings.UpdateDialog(dia);
            var lst = windowHandles.ToList();
            lst.Remove(dia.Handle());
            // The list is newest first, so it is reversed before rebuilding to keep the newest on
            // top.
            windowHandles = new Stack<IntPtr>(lst.AsEnumerable().Reverse());
        }

        /// <summary>
        /// Handles the loaded event of a dialog window, finalizing its configuration and association with its view model.
        /// </summary>
        /// <param name="sender">The source of the event, expected to be a dialog window instance.</param>
        /// <param name="e">Event data related to the loaded event.</param>
        private void WinDia_Loaded(object sender, RoutedEventArgs e)
        {
            var dia = sender as WindowDialog;
            // One-shot handler: loading again must not push a duplicate handle.
            dia.Loaded -= WinDia_Loaded;
            var dataDiaControl = dia.Content as IMiteroUserControl;
            if (dataDiaControl != null && dataDiaControl.ViewModel != null)
            {
                // The handle exists only after loading, so the view model gets it here for nested
                // dialogs to use as owner.
                dataDiaControl.ViewModel.WindowHandle = dia.Handle();
            }
            // Pushed on load, so a dialog is tracked only while it is open.
            windowHandles.Push(dia.Handle());
        }
    }
}
