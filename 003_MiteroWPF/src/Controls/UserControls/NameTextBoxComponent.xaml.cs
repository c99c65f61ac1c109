/*
 * Shows a caption beside a text box and exposes kind, width, text and state as dependency
 * properties, so a host can set them from XAML. As in the header/value component, the inner layout
 * binds to the control itself. The header and value kinds are ControlKind values the markup can
 * use to choose what each part shows. Edits to the text box are pushed out through the
 * TextValueChanged event. The base unload cleanup is vetoed, so the control survives being
 * unloaded and reloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.WPF.Controls.UserControls
{
    public partial class NameTextBoxComponent : MiteroUserControl
    {
        /// <summary>
        /// This is the only property registered with FrameworkPropertyMetadata. It is flagged
        /// AffectsRender, so a change forces a redraw, and it defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsNumericProperty = DependencyProperty.Register("IsNumeric", typeof(System.Boolean), typeof(NameTextBoxComponent), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, (PropertyChangedCallback?)OnIsNumericChanged));
        /// <summary>
        /// Defaults to true, so the text box is usable unless a host turns it off.
        /// </summary>
        public static readonly DependencyProperty EnableTextBoxProperty = DependencyProperty.Register("EnableTextBox", typeof(System.Boolean), typeof(NameTextBoxComponent), new PropertyMetadata(true, OnEnableTextBoxChanged));
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(System.String), typeof(NameTextBoxComponent));
        /// <summary>
        /// No default is given, so it starts at ControlKind's zero value; the same holds for
        /// ValueControlType.
        /// </summary>
        public static readonly DependencyProperty HeaderControlTypeProperty = DependencyProperty.Register("HeaderControlType", typeof(ControlKind), typeof(NameTextBoxComponent));
        /// <summary>
        /// The header part gets a fixed width of 160 device-independent pixels by default.
        /// </summary>
        public static readonly DependencyProperty HeaderControlWidthProperty = DependencyProperty.Register("HeaderControlWidth", typeof(System.Double), typeof(NameTextBoxComponent), new PropertyMetadata(160d, OnHeaderControlWidthChanged));
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(System.Object), typeof(NameTextBoxComponent));
        /// <summary>
        /// HeaderTag and TextValue start as null; TaggedText starts as the string "mx".
        /// </summary>
        public static readonly DependencyProperty HeaderTagProperty = DependencyProperty.Register("HeaderTag", typeof(System.String), typeof(NameTextBoxComponent), new PropertyMetadata(null, OnHeaderTagChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(System.Boolean), typeof(NameTextBoxComponent), new PropertyMetadata(false, OnIsReadOnlyChanged));
        public static readonly DependencyProperty TaggedTextProperty = DependencyProperty.Register("TaggedText", typeof(System.String), typeof(NameTextBoxComponent), new PropertyMetadata("mx", OnTaggedTextChanged));
        public static readonly DependencyProperty TextValueProperty = DependencyProperty.Register("TextValue", typeof(System.String), typeof(NameTextBoxComponent), new PropertyMetadata(null, OnTextValueChanged));
        public static readonly DependencyProperty ValueControlTypeProperty = DependencyProperty.Register("ValueControlType", typeof(ControlKind), typeof(NameTextBoxComponent));
        /// <summary>
        /// NaN is WPF's Auto width, so by default the value part sizes itself from its content and
        /// its parent.
        /// </summary>
        public static readonly DependencyProperty ValueControlWidthProperty = DependencyProperty.Register("ValueControlWidth", typeof(System.Double), typeof(NameTextBoxComponent), new PropertyMetadata(double.NaN, OnValueControlWidthChanged));

        private static void OnIsNumericChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnEnableTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        private static void OnHeaderControlWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        private static void OnHeaderTagChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        private static void OnIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        private static void OnTaggedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        private static void OnTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        private static void OnValueControlWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        public NameTextBoxComponent()
        {
            InitializeComponent();

            // Binds the named inner element to this control after InitializeComponent has created
            // it, so inner bindings read these properties while DataContext is left to the host.
            layout.DataContext = this;
        }


        public bool IsNumeric
        {
            get => (bool)GetValue(IsNumericProperty);
            set => SetValue(IsNumericProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the text box is enabled.
        /// </summary>
        public bool EnableTextBox
        {
            get => (bool)GetValue(EnableTextBoxProperty);
            set => SetValue(EnableTextBoxProperty, value);
        }


        /// <summary>
        /// Gets or sets the group name.
        /// </summary>
        public string GroupName
        {
            get => (string)(GetValue(GroupNameProperty));
            set => SetValue(GroupNameProperty, value);
        }

        /// <summary>
        /// Gets or sets the type of the header control.
        /// </summary>
        /// <value>
        /// The type of the header control.
        /// </value>
        public ControlKind HeaderControlType
        {
            get { return (ControlKind)GetValue(HeaderControlTypeProperty); }
            set { SetValue(HeaderControlTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the header control.
        /// </summary>
        /// <value>
        /// The width of the header control.
        /// </value>
        public double HeaderControlWidth
        {
            get => (double)GetValue(HeaderControlWidthProperty); set => SetValue(HeaderControlWidthProperty, value);
        }


        /// <summary>
        /// Gets or sets the header value.
        /// </summary>
        /// <value>
        /// The header value.
        /// </value>
        public Object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Gets or sets the header tag.
        /// </summary>
        /// <value>
        /// The header tag.
        /// </value>
        public string HeaderTag
        {
            get { return (string)GetValue(HeaderTagProperty); }
            set { SetValue(HeaderTagProperty, value); }
        }

        /// <summary>
        /// Determines whether this instance is read only.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </returns>
        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Gets or sets the tagged text.
        /// </summary>
        /// <value>
        /// The tagged text.
        /// </value>
        public string TaggedText
        {
            get => (string)GetValue(TaggedTextProperty);
            set => SetValue(TaggedTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the text value.
        /// </summary>
        /// <value>
        /// The text value.
        /// </value>
        public string TextValue
        {
            // TaggedTextBox_TextChanged reports text only through the event and does not set this
            // property.
            get => (string)GetValue(TextValueProperty);
            set => SetValue(TextValueProperty, value);
        }


        /// <summary>
        /// Gets or sets the type of the value control.
        /// </summary>
        /// <value>
        /// The type of the value control.
        /// </value>
        public ControlKind ValueControlType
        {
            get => (ControlKind)GetValue(ValueControlTypeProperty);
            set => SetValue(ValueControlTypeProperty, value);
        }

        /// <summary>
        /// Gets or sets the width of the value control.
        /// </summary>
        /// <value>
        /// The width of the value control.
        /// </value>
        public double ValueControlWidth
        {
            get => (double)GetValue(ValueControlWidthProperty);
            set => SetValue(ValueControlWidthProperty, value);
        }

        /// <summary>
        /// GetControlType and SetControlType both use ValueControlTypeProperty, so they read and
        /// write the value kind; the header kind has its own Get/SetHeaderControlType pair.
        /// </summary>
        public static ControlKind GetControlType(DependencyObject obj)
        {
            return (ControlKind)obj.GetValue(ValueControlTypeProperty);
        }

        /// <summary>
        /// These static accessors work on any object passed in and mirror the instance properties
        /// for callers that hold only a DependencyObject.
        /// </summary>
        public static bool GetEnableTextBox(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableTextBoxProperty);
        }

        public static string GetGroupName(DependencyObject obj)
        {
            return (string)obj.GetValue(GroupNameProperty);
        }

        public static Object GetHeader(DependencyObject obj)
        {
            return obj.GetValue(HeaderProperty);
        }

        public static ControlKind GetHeaderControlType(DependencyObject obj)
        {
            return (ControlKind)obj.GetValue(HeaderControlTypeProperty);
        }

        /// <summary>
        /// Returns the string value, typed as object.
        /// </summary>
        public static Object GetTextValue(DependencyObject obj)
        {
            return (Object)obj.GetValue(TextValueProperty);
        }

        public static void SetControlType(DependencyObject obj, ControlKind value)
        {
            obj.SetValue(ValueControlTypeProperty, value);
        }

        public static void SetEnableTextBox(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableTextBoxProperty, value);
        }

        public static void SetGroupName(DependencyObject obj, string value)
        {
            obj.SetValue(GroupNameProperty, value);
        }

        public static void SetHeader(DependencyObject obj, Object value)
        {
            obj.SetValue(HeaderProperty, value);
        }

        public static void SetHeaderControlType(DependencyObject obj, ControlKind value)
        {
            obj.SetValue(HeaderControlTypeProperty, value);
        }

        /// <summary>
        /// Accepts any object, but the property is registered as String, so the property system
        /// rejects anything but a string or null with an ArgumentException.
        /// </summary>
        public static void SetTextValue(DependencyObject obj, Object value)
        {
            obj.SetValue(TextValueProperty, (Object)value);
        }

        /// <summary>
        /// Raised with the text box's full current text on every change, including changes made by
        /// code, so handlers get the whole text and not the delta.
        /// </summary>
        public event System.EventHandler<string> TextValueChanged;

        protected override bool OnUnLoaded()
        {
            // Vetoes the base cleanup, so handlers and view model stay alive across unload.
            return false;
        }

        private void TaggedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sender is cast to TextBox, so this handler must only be attached to a TextBox's
            // TextChanged event.
            TextValueChanged?.Invoke(this, ((TextBox)sender).Text);
        }
    }
}
