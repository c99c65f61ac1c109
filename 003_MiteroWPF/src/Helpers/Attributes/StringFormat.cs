namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class StringFormat : Attribute
{
    /// <summary>
    /// Format string applied to the property's displayed value.
    /// </summary>
    public StringFormat(string stringFormat)
    {
        Format = stringFormat;
    }

    public string Format { get; }
}
