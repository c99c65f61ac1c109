namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class Order : Attribute
{
    /// <summary>
    /// Index used to order the generated columns.
    /// </summary>
    public Order(int index)
    {
        Index = index;
    }

    public int Index { get; }
}
