/*
 * A text box that carries a tag text, the short label or unit its style shows beside the input
 * (TextHelper.TaggedText passes it down from a NameTextBoxComponent).
 */
using System.Windows;
using System.Windows.Controls;

namespace Mitero.WPF.Controls
{
    public class TaggedTextBox : TextBox
    {
        public static readonly DependencyProperty TaggedTextProperty = DependencyProperty.Register(nameof(TaggedText), typeof(string), typeof(TaggedTextBox), new PropertyMetadata(string.Empty));

        public string TaggedText
        {
            get { return (string)GetValue(TaggedTextProperty); }
            set { SetValue(TaggedTextProperty, value); }
        }
    }
}
