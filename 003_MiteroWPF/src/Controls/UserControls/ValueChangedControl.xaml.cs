/*
 * Enumerates five control kinds as named values, from Label at zero to DrawingImage last.
 */
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.WPF.Controls.UserControls;

public enum ControlKind
{
    Label,
    TextBox,
    NumericTextBox,
    RadioButton,
    DrawingImage
}
