/*
 * Lists the public static fields of a type (the members of an enum, or the named string values of
 * the static "enum" classes), and picks a random value from such a list or any other sequence.
 */
using System.Reflection;

namespace Mitero.WPF.Utilities;

public static class EnumEx
{
    /// <summary>
    /// The values of the type's public static fields as text, in declaration order.
    /// </summary>
    public static IEnumerable<string> GetFieldValues(Type type)
    {
        return type.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.GetValue(null)?.ToString());
    }

    /// <summary>
    /// The names of the type's public static fields, in declaration order.
    /// </summary>
    public static IEnumerable<string> GetFieldNames(Type type)
    {
        return type.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.Name);
    }

    /// <summary>
    /// One of the type's field values, chosen at random.
    /// </summary>
    public static string GetRandomValue(this Type type)
    {
        return GetFieldValues(type).GetRandomValue();
    }

    /// <summary>
    /// One item of the sequence, chosen at random; default(T) for an empty sequence.
    /// </summary>
    public static T GetRandomValue<T>(this IEnumerable<T> values)
    {
        var list = values.ToList();
        return list.Count == 0 ? default : list[Randoms.RND.Next(list.Count)];
    }
}
