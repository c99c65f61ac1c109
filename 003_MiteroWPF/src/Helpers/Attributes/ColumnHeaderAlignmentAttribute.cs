/*
 * Specializes AlignmentContentAttribute without new members, inheriting its property-only usage
 * and stored alignments.
 */
namespace Mitero.WPF.Helpers.Attributes;

public class ColumnHeaderAlignmentAttribute : AlignmentContentAttribute
{
    public ColumnHeaderAlignmentAttribute(HorizontalAlignment horizontal, VerticalAlignment vertical) : base(
        horizontal, vertical)
    {
    }
}
