namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class DataGridColumnEditable : Attribute
{
    /// <summary>
    /// False makes the generated column read-only.
    /// </summary>
    public DataGridColumnEditable(bool value)
    {
        Value = value;
    }

    public bool Value { get; }
}
