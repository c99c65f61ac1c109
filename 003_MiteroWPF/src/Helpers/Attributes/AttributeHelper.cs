using System.Reflection;

namespace Mitero.WPF.Helpers.Attributes;

/// <summary>
/// Class AttributeHelper.
/// </summary>
public static class AttributeHelper
{
    /// <summary>
    /// Gets the property attributes from type.
    /// </summary>
    /// <param name="typeToReflect">The type to reflect.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <returns>List&lt;Attribute&gt;.</returns>
    public static List<Attribute> GetPropertyAttributesFromType(this Type typeToReflect, string propertyName)
    {
        // An unknown property yields an empty list, not null.
        var attribs = new List<Attribute>();
        var pi = typeToReflect.GetProperty(propertyName);
        if (pi == null)
        {
            return attribs;
        }

        var attributesData = pi.GetCustomAttributes(true).OfType<Attribute>();
        if (attributesData.Any())
        {
            attribs.AddRange(attributesData);
        }

        // Attributes declared on interface properties of the same name are added after the type's
        // own.
        foreach (var item in typeToReflect.GetInterfaces())
        {
            attribs.AddRange(item.GetPropertyAttributesFromType(propertyName));
        }

        return attribs;
    }
}
