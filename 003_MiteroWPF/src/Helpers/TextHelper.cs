/*
 * Adds three attached behaviours to WPF text inputs. OnlyNumeric restricts typing and pasting to
 * unsigned decimals with at most three fractional digits. SelectAllOnEnabled focuses a TextBox and
 * selects its text whenever it becomes enabled. TaggedText copies a string onto the TaggedTextBox
 * controls inside a NameTextBoxComponent. Each behaviour is driven by its property-changed
 * callback, which acts at once on a loaded element and otherwise defers to Loaded; Unloaded
 * handlers detach the behaviour, and the next Loaded attaches it again.
 */
using Mitero.WPF.Controls;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Utilities;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Mitero.WPF.Helpers
{
    public class TextHelper
    {

        /// <summary>
        /// Defaults to false. Filtering goes on the element itself when it is a TextBox, otherwise
        /// on the TextBox that FindDescendant returns from its content.
        /// </summary>
        public static readonly DependencyProperty OnlyNumericProperty = DependencyProperty.RegisterAttached("OnlyNumeric", typeof(bool), typeof(TextHelper), new UIPropertyMetadata(false, OnlyNumericChanged));

        public static readonly DependencyProperty SelectAllOnEnabledProperty = DependencyProperty.RegisterAttached("SelectAllOnEnabled", typeof(bool), typeof(TextHelper), new UIPropertyMetadata(false, SelectAllOnEnabledChanged));

        public static readonly DependencyProperty TaggedTextProperty = DependencyProperty.RegisterAttached("TaggedText", typeof(string), typeof(TextHelper), new UIPropertyMetadata(null, TaggedTextChanged));

        public static bool GetOnlyNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(OnlyNumericProperty);
        }
        public static bool GetSelectAllOnEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectAllOnEnabledProperty);
        }

        public static string GetTaggedText(DependencyObject obj)
        {
            return (string)obj.GetValue(TaggedTextProperty);
        }
        public static void SetOnlyNumeric(DependencyObject obj, bool val)
        {
            obj.SetValue(OnlyNumericProperty, val);
        }

        public static void SetSelectAllOnEnabled(DependencyObject obj, bool val)
        {
            obj.SetValue(SelectAllOnEnabledProperty, val);
        }

        public static void SetTaggedText(DependencyObject obj, string val)
        {
            obj.SetValue(TaggedTextProperty, val);
        }

        /// <summary>
        /// Accepts optional digits followed by an optional point and up to three digits: "12",
        /// ".5", "1." and "12.345" pass, while "12.3456", "-1" and "1,5" fail. The empty string
        /// passes too.
        /// </summary>
        internal static bool IsTextAllowed(string text)
        {

            return DecimalRegex.IsMatch(text);
        }

        /// <summary>
        /// This Loaded handler is never removed, so each load pushes the current TaggedText again.
        /// </summary>
        private static void _NameTextBoxComponentControl_Loaded(object sender, RoutedEventArgs e)
        {
            var control = sender as NameTextBoxComponent;
            UpdateTaggedValue(control);
        }

        private static void _NameTextBoxComponentControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Unloaded -= _NameTextBoxComponentControl_Unloaded;

        }

        /// <summary>
        /// Only the change to enabled acts; disabling does nothing.
        /// </summary>
        private static void _TextBoxControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TextBox textBox && (bool)e.NewValue == true)
            {
                textBox.SelectionStart = 0;
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Detaches the select-all handlers and arms a one-shot Loaded handler, which re-attaches
        /// them on the next load only if SelectAllOnEnabled is still true.
        /// </summary>
        private static void _TextBoxControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Unloaded -= _TextBoxControl_Unloaded;
            (sender as TextBox).IsEnabledChanged -= _TextBoxControl_IsEnabledChanged;
            (sender as FrameworkElement).Loaded -= _TextBoxControl_Loaded;
            (sender as FrameworkElement).Loaded += _TextBoxControl_Loaded;
        }

        private static void _TextBoxControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.Loaded -= _TextBoxControl_Loaded;
                if (GetSelectAllOnEnabled(textBox))
                {
                    textBox.Unloaded -= _TextBoxControl_Unloaded;
                    textBox.Unloaded += _TextBoxControl_Unloaded;
                    textBox.IsEnabledChanged -= _TextBoxControl_IsEnabledChanged;
                    textBox.IsEnabledChanged += _TextBoxControl_IsEnabledChanged;
                }
            }
        }
        /// <summary>
        /// Removes filtering. OnlyNumericChanged also calls it directly, with null event data, when
        /// the property turns false. Filtering comes back on the next load because
        /// TextHelper_Loaded stays subscribed to the element's Loaded while the property is true.
        /// </summary>
        private static void _txtBoxControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.Unloaded -= _txtBoxControl_Unloaded;
                textBox.PreviewTextInput -= OnPreviewTextInput;

                DataObject.RemovePastingHandler(textBox, TextBoxPasting);
            }
        }

        /// <summary>
        /// Filtering is wired up in Loaded when the new value is true; a change to false detaches it.
        /// </summary>
        private static void OnlyNumericChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FrameworkElement).Loaded -= TextHelper_Loaded;
            if ((bool)e.NewValue)
            {
                (d as FrameworkElement).Loaded += TextHelper_Loaded;
                // A box that is already loaded gets its filtering at once.
                if ((d as FrameworkElement).IsLoaded)
                {
                    // The event data is null here; the handler does not read it.
                    TextHelper_Loaded(d, null);
                }
            }
            else
            {
                var textbox = (d as TextBox) ?? (d as FrameworkElement).FindDescendant<TextBox>();
                if (textbox is { })
                {
                    _txtBoxControl_Unloaded(textbox, null);
                }
            }

        }
        /// <summary>
        /// Example: text "12.3" with the caret at 4 and no selection, plus a typed "4", gives
        /// "12.34", which passes. Typing "5" gives "12.345", and a further "6" is refused. A
        /// read-only box refuses all input here.
        /// </summary>
        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            // Any current selection is replaced by the typed text before the result is checked.
            if (textBox != null)
            {
                var text = textBox.Text;
                var selectionStart = textBox.SelectionStart;
                var selectionLength = textBox.SelectionLength;
                var newText = text.Substring(0, selectionStart);
                var endText = text.Substring(selectionStart + selectionLength);
                newText += e.Text + endText;
                e.Handled = textBox.IsReadOnly || string.IsNullOrEmpty(newText) || !IsTextAllowed(newText);
            }
        }




        /// <summary>
        /// Only TextBox elements react. The Unloaded hook is attached for either value, and
        /// IsEnabledChanged is always removed first, so setting true twice leaves one handler.
        /// </summary>
        private static void SelectAllOnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox text)
            {
                text.Unloaded -= _TextBoxControl_Unloaded;
                text.Unloaded += _TextBoxControl_Unloaded;
                text.IsEnabledChanged -= _TextBoxControl_IsEnabledChanged;
                if ((bool)e.NewValue)
                {
                    text.IsEnabledChanged += _TextBoxControl_IsEnabledChanged;
                }
            }
        }

        /// <summary>
        /// Only a NameTextBoxComponent reacts; an unloaded component gets the value when it loads,
        /// and a loaded one gets it at once.
        /// </summary>
        private static void TaggedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NameTextBoxComponent nameTextBoxComponent)
            {
                nameTextBoxComponent.Unloaded += _NameTextBoxComponentControl_Unloaded;
                if (!nameTextBoxComponent.IsLoaded)
                {
                    nameTextBoxComponent.Loaded += _NameTextBoxComponentControl_Loaded;
                }
                else
                {
                    UpdateTaggedValue(nameTextBoxComponent);
                }
            }
        }

        /// <summary>
        /// Pastes are checked combined with the existing text; non-text
        /// data is always refused.
        /// </summary>
        private static void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (sender is TextBox textBox)
                {
                    // A sender that is not a TextBox has only the pasted text checked. Unlike
                    // typing, a paste that leaves the box empty passes, because the pattern
                    // matches the empty string.
                    text = textBox.Text.Substring(0, textBox.SelectionStart) + text + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);
                }
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated loads or callback calls leave
        /// one copy of each. Nothing happens when no TextBox is found.
        /// </summary>
        private static void TextHelper_Loaded(object sender, RoutedEventArgs e)
        {
            var textbox = (sender as TextBox) ?? (sender as FrameworkElement).FindDescendant<TextBox>();
            if (textbox is { })
            {
                DataObject.RemovePastingHandler(textbox, TextBoxPasting);
                DataObject.AddPastingHandler(textbox, TextBoxPasting);
                textbox.PreviewTextInput -= OnPreviewTextInput;
                textbox.PreviewTextInput += OnPreviewTextInput;

                textbox.Unloaded -= _txtBoxControl_Unloaded;
                textbox.Unloaded += _txtBoxControl_Unloaded;
            }
        }
        /// <summary>
        /// Writes the component's current value into every TaggedTextBox that
        /// WindowsEx.FindDescendants returns.
        /// </summary>
        private static void UpdateTaggedValue(NameTextBoxComponent nameTextBoxComponent)
        {
            foreach (var c in WindowsEx.FindDescendants<TaggedTextBox>(nameTextBoxComponent))
            {
                c.TaggedText = GetTaggedText(nameTextBoxComponent);
            }
        }
        /// <summary>
        /// Static, so it is shared by every box that uses OnlyNumeric.
        /// </summary>
        static Regex DecimalRegex = new Regex(@"^(\d{0,})?(\.\d{0,3})?$");


    }
}
