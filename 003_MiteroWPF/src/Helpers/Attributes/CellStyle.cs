/*
 * Attaches a style name to a property, exposed read-only as StyleName.
 */
namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class CellStyle : Attribute
{
    public CellStyle(string styleName)
    {
        StyleName = styleName;
    }

    public string StyleName { get; }
}
