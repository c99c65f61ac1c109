/*
 * Wraps any element in a window that can be dragged from anywhere and closed with Escape when the
 * app setting allows it. The constructor makes the element the window's content. The close
 * overrides track state in IsClosing and IsClosed, so callers can check where the window stands
 * after Close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mitero.WPF.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for WindowDialog.xaml
    /// </summary>
    public partial class WindowDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowDialog"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public WindowDialog(FrameworkElement control)
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so it replaces any resource dictionary the
            // window's XAML set.
            Resources = MiteroStyleGlobals.StyleResources;

            // Overwrites any margin the caller gave the element, so it always gets 15 on each side
            // inside the window.
            control.Margin = new Thickness(15);
            Content = control;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is closed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is closed; otherwise, <c>false</c>.
        /// </value>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is closing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is closing; otherwise, <c>false</c>.
        /// </value>
        public bool IsClosing { get; private set; }

        /// <summary>
        /// Handles to the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Window.Closed" /> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Set after the base raises Closed, so Closed handlers still see false.
            IsClosed = true;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Window.Closing" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs">CancelEventArgs</see> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Set before the base raises Closing, so handlers see true. It is never reset, so it
            // stays true if a handler cancels the close.
            IsClosing = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Invoked when an unhandled <see cref="System.Windows.Input.Keyboard.KeyDown" /> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs" /> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Runs only for key presses that no child handled; Escape closes the window only while
            // CloseWindowOnEscape is on.
            base.OnKeyDown(e);

            if (MiteroStyleGlobals.AppGlobals.AppUISettings.CloseWindowOnEscape)
                if (e.Key == Key.Escape)
                {
                    Close();
                }
        }

        /// <summary>
        /// Invoked when an unhandled <see cref="System.Windows.Input.Mouse.MouseDown" /> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> that contains the event data. This event data reports details about the mouse button that was pressed and the handled state.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Any left press that reaches the window unhandled starts a drag of the whole window;
            // controls that handle the press themselves don't trigger it.
            DragMove();
        }
    }
}
