/*
 * Typed look-up of a resource by key in a resource dictionary (its merged dictionaries included).
 */
namespace Mitero.WPF.Utilities;

public static class ResourceEx
{
    /// <summary>
    /// The resource stored under the key when it is a T; default(T) when the dictionary is missing,
    /// the key is unknown or the resource has another type.
    /// </summary>
    public static T FindName<T>(ResourceDictionary resources, string key)
    {
        return resources?[key] is T value ? value : default;
    }
}
