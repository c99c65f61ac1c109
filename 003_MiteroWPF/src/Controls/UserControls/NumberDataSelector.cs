/*
 * Picks a DataTemplate from the ControlKind value being shown, so one content slot can render a
 * text box, numeric box, radio button or drawing depending on the kind it is bound to. The
 * templates are set as properties, and SelectTemplate only maps kinds to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mitero.WPF.Controls.UserControls
{
    /// <summary>
    /// Selects a data template by control kind.
    /// </summary>
    public class NumberDataSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the default template.
        /// </summary>
        /// <value>
        /// The default template.
        /// </value>
        public DataTemplate DefaultTemplate { get; set; }

        /// <summary>
        /// Used for ControlKind.DrawingImage; like the other template properties, it may be left
        /// null.
        /// </summary>
        public DataTemplate DrawingImageTemplate { get; set; }

        /// <summary>
        /// Gets or sets the numeric data template.
        /// </summary>
        /// <value>
        /// The numeric data template.
        /// </value>
        public DataTemplate NumericDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the radio button template.
        /// </summary>
        /// <value>
        /// The radio button template.
        /// </value>
        public DataTemplate RadioButtonTemplate { get; set; }

        /// <summary>
        /// Gets or sets the text data template.
        /// </summary>
        /// <value>
        /// The text data template.
        /// </value>
        public DataTemplate TextDataTemplate { get; set; }

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate" /> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Anything that is not a ControlKind, null included, goes to DefaultTemplate: the
            // string "Name" gets DefaultTemplate, while ControlKind.NumericTextBox gets
            // NumericDataTemplate.
            if (item is ControlKind controlKind)
            {
                switch (controlKind)
                {
                    case ControlKind.TextBox:
                        return TextDataTemplate;

                    case ControlKind.NumericTextBox:
                        return NumericDataTemplate;

                    case ControlKind.RadioButton:
                        return RadioButtonTemplate;

                    case ControlKind.DrawingImage:
                        return DrawingImageTemplate;
                }
            }
            // Also reached for ControlKind values that have no case above. A mapped kind whose
            // template property is unset returns null here, not DefaultTemplate.
            return DefaultTemplate;
        }
    }
}
