/*
 * Orders objects by one property read as a number. Each item's property is found by its name or,
 * failing that, by a DisplayNameEx whose DisplayName equals the given text. The property's value
 * is turned into a string, then converted with ConvertDouble, and the two results are compared.
 */
using System.Reflection;
using Mitero.WPF.Utilities;

namespace Mitero.WPF.Helpers.Attributes;

public class NumericStringComparer : IComparer
{
    private readonly ListSortDirection _direction;
    private readonly string property;

    public NumericStringComparer(ListSortDirection direction, string property)
    {
        _direction = direction;
        this.property = property;
    }

    public int Compare(object x, object y)
    {
        var val1 = GetValue(x, property).ConvertDouble();
        var val2 = GetValue(y, property).ConvertDouble();
        // Descending swaps the operands instead of negating the result, so values 2 and 5 give -1
        // ascending and 1 descending.
        return _direction switch
        {
            ListSortDirection.Descending => val2.CompareTo(val1),
            _ => val1.CompareTo(val2)
        };
    }

    private string GetValue(object item, string propertyName)
    {
        var property = item?.GetType().GetProperty(propertyName);

        if (property == null)
        {
            property = item.GetType().GetProperties()
                .FirstOrDefault(x => x.GetCustomAttribute<DisplayNameEx>(true)?.DisplayName == propertyName);
        }


        return property?.GetValue(item)?.ToString();
    }
}
