/*
 * Marks a property with a horizontal and vertical alignment pair, fixed at construction and
 * exposed read-only.
 */
namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class AlignmentAttribute : Attribute
{
    public AlignmentAttribute(HorizontalAlignment horizontal, VerticalAlignment vertical)
    {
        Horizontal = horizontal;
        Vertical = vertical;
    }

    public HorizontalAlignment Horizontal { get; }
    public VerticalAlignment Vertical { get; }
}
