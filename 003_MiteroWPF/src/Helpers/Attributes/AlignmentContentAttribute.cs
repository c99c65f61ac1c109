/*
 * Marks a property with a horizontal and vertical content alignment pair, read-only after
 * construction; ColumnHeaderAlignmentAttribute derives from it.
 */
namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class AlignmentContentAttribute : Attribute
{
    public AlignmentContentAttribute(HorizontalAlignment horizontal, VerticalAlignment vertical)
    {
        Horizontal = horizontal;
        Vertical = vertical;
    }

    public HorizontalAlignment Horizontal { get; }
    public VerticalAlignment Vertical { get; }
}
