/*
 * Attaches a content template name to a property; the constructor argument is exposed as
 * ContentTemplateName.
 */
namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class CellContentTemplate : Attribute
{
    public CellContentTemplate(string styleName)
    {
        ContentTemplateName = styleName;
    }

    public string ContentTemplateName { get; }
}
