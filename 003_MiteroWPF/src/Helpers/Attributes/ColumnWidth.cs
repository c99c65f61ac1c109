/*
 * Declares two property attributes for grid column sizing: DataGridColumnMinWidth holds a bare
 * number, while DataGridColumnWidth pairs its number with a DataGridLengthUnitType that decides
 * how the number is read.
 */
namespace Mitero.WPF.Helpers.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class DataGridColumnMinWidth : Attribute
{
    public DataGridColumnMinWidth(double value)
    {
        Value = value;
    }

    public double Value { get; }
}

[AttributeUsage(AttributeTargets.Property)]
public class DataGridColumnWidth : Attribute
{
    public DataGridColumnWidth(double value, DataGridLengthUnitType lengthType)
    {
        LengthType = lengthType;
        Value = value;
    }

    public DataGridLengthUnitType LengthType { get; }
    public double Value { get; }
}
