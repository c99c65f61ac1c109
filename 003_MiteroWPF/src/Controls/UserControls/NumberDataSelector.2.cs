/*
 * Chooses a DataTemplate from a ControlKind item. TextBox, NumericTextBox, RadioButton and
 * DrawingImage map to their own template properties. Any other kind, and any item that is not a
 * ControlKind (null included), gets DefaultTemplate.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Mitero.WPF.Controls.UserControls;

public class NumberDataSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }
    public DataTemplate DrawingImageTemplate { get; set; }
    public DataTemplate NumericDataTemplate { get; set; }
    public DataTemplate RadioButtonTemplate { get; set; }
    public DataTemplate TextDataTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // For example, ControlKind.CheckBox and a string item both return DefaultTemplate; a
        // template property left unset returns null.
        return item is ControlKind kind
            ? kind switch
            {
                ControlKind.TextBox => TextDataTemplate,
                ControlKind.NumericTextBox => NumericDataTemplate,
                ControlKind.RadioButton => RadioButtonTemplate,
                ControlKind.DrawingImage => DrawingImageTemplate,
                _ => DefaultTemplate
            }
            : DefaultTemplate;
    }
}
