/*
 * Exposes a header slot and a value slot as dependency properties and reports hovering by running
 * one command on mouse enter and leave. The constructor points the inner layout's DataContext at
 * the control itself, so bindings inside read HeaderControl and ValueControl while the control's
 * own DataContext stays inherited from its parent for outside bindings. Base unload cleanup is
 * switched off, so the control keeps its handlers and its view model when it leaves the tree.
 */
using Mitero.WPF.Helpers.Commons;
using System.Windows;
using System.Windows.Input;

namespace Mitero.WPF.Controls.UserControls
{
    public partial class HeaderValuePropertyComponent : MiteroUserControl
    {
        /// <summary>
        /// HeaderControl and ValueControl are typed as object, so either a ready element or plain
        /// content can go in each slot; none of these properties has a change callback, so each
        /// starts at null or false.
        /// </summary>
        public static readonly DependencyProperty HeaderControlProperty = DependencyProperty.Register("HeaderControl",
        typeof(object), typeof(HeaderValuePropertyComponent));
        public static readonly DependencyProperty MouseEnteredProperty = DependencyProperty.Register("MouseEntered",
        typeof(bool), typeof(HeaderValuePropertyComponent));
        public static readonly DependencyProperty OnMouseEnterLeaveChangedCommandParameterProperty = DependencyProperty.Register("OnMouseEnterLeaveChangedCommandParameter",
        typeof(object), typeof(HeaderValuePropertyComponent));
        /// <summary>
        /// Typed as MiteroCommand, so the property system rejects a bound command of any other
        /// type.
        /// </summary>
        public static readonly DependencyProperty OnMouseEnterLeaveChangedCommandProperty = DependencyProperty.Register("OnMouseEnterLeaveChangedCommand",
        typeof(MiteroCommand), typeof(HeaderValuePropertyComponent));
        public static readonly DependencyProperty ValueControlProperty = DependencyProperty.Register("ValueControl",
        typeof(object), typeof(HeaderValuePropertyComponent));

        public HeaderValuePropertyComponent()
        {
            InitializeComponent();

            // Set after InitializeComponent, because layout is the named element that call
            // creates; it scopes the self-binding to the inner tree only.
            layout.DataContext = this;
        }

        public object HeaderControl
        {
            get => GetValue(HeaderControlProperty);
            set => SetValue(HeaderControlProperty, value);
        }
        public bool MouseEntered
        {
            get => (bool)GetValue(MouseEnteredProperty);
            set => SetValue(MouseEnteredProperty, value);
        }
        public MiteroCommand OnMouseEnterLeaveChangedCommand
        {
            get => (MiteroCommand)GetValue(OnMouseEnterLeaveChangedCommandProperty);
            set => SetValue(OnMouseEnterLeaveChangedCommandProperty, value);
        }
        public object OnMouseEnterLeaveChangedCommandParameter
        {
            get => GetValue(OnMouseEnterLeaveChangedCommandParameterProperty);
            set => SetValue(OnMouseEnterLeaveChangedCommandParameterProperty, value);
        }
        public object ValueControl
        {
            get => GetValue(ValueControlProperty);
            set => SetValue(ValueControlProperty, value);
        }

        /// <summary>
        /// These static accessors read and write the same registered properties on the object
        /// passed in, as an alternative to the instance properties.
        /// </summary>
        public static object GetHeaderControl(DependencyObject obj)
        {
            return obj.GetValue(HeaderControlProperty);
        }

        public static bool GetMouseEntered(DependencyObject obj)
        {
            return (bool)obj.GetValue(MouseEnteredProperty);
        }

        public static MiteroCommand GetOnMouseEnterLeaveChangedCommand(DependencyObject obj)
        {
            return (MiteroCommand)obj.GetValue(OnMouseEnterLeaveChangedCommandProperty);
        }

        public static object GetOnMouseEnterLeaveChangedCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(OnMouseEnterLeaveChangedCommandParameterProperty);
        }

        public static object GetValueControl(DependencyObject obj)
        {
            return obj.GetValue(ValueControlProperty);
        }

        public static void SetHeaderControl(DependencyObject obj, object value)
        {
            obj.SetValue(HeaderControlProperty, value);
        }

        public static void SetMouseEntered(DependencyObject obj, bool value)
        {
            obj.SetValue(MouseEnteredProperty, value);
        }

        public static void SetOnMouseEnterLeaveChangedCommand(DependencyObject obj, MiteroCommand value)
        {
            obj.SetValue(OnMouseEnterLeaveChangedCommandProperty, value);
        }

        public static void SetOnMouseEnterLeaveChangedCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(OnMouseEnterLeaveChangedCommandParameterProperty, value);
        }

        public static void SetValueControl(DependencyObject obj, object value)
        {
            obj.SetValue(ValueControlProperty, value);
        }

        /// <summary>
        /// Returning false makes the base Unloaded handler skip its cleanup: handlers stay
        /// attached, Onloaded is kept and the view model is not disposed, so the control can be
        /// unloaded and loaded again with the same state.
        /// </summary>
        protected override bool OnUnLoaded()
        {
            return false;
        }

        private void ContentControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Enter passes the configured parameter and leave passes null, so one command gets a
            // non-null argument on enter (when a parameter is set) and null on leave; with no
            // command bound, nothing happens.
            OnMouseEnterLeaveChangedCommand?.Execute(OnMouseEnterLeaveChangedCommandParameter);
        }

        private void ContentControl_MouseLeave(object sender, MouseEventArgs e)
        {
            OnMouseEnterLeaveChangedCommand?.Execute(null);
        }

    }
}
