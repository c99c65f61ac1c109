/*
 * Provides helpers for working with dependency objects. EnumerateDependencyProperties yields only
 * properties that have a local value on the object, so ClearDependencyProperties resets only
 * those, optionally filtered by name, and skips read-only ones. The other helpers read a bound
 * property path, take a DataContext from either element kind, or collect dependency properties
 * from a type by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Mitero.WPF.Utilities;

public static class DependencyEx
{
    public static void ClearDependencyProperties(this DependencyObject obj, IList<string> properties = null)
    {
        if (obj is null) return;
        foreach (var dp in obj.EnumerateDependencyProperties())
        {
            // A null list clears every writable local value; otherwise names must match
            // DependencyProperty.Name exactly, for example "Width" and not "WidthProperty".
            if (!dp.ReadOnly)
                if (properties is null || properties.Contains(dp.Name))
                    obj.ClearValue(dp);
        }
    }

    public static IEnumerable<DependencyProperty> EnumerateDependencyProperties(this DependencyObject obj)
    {
        if (obj is null) yield break;
        var enumerator = obj.GetLocalValueEnumerator();
        while (enumerator.MoveNext())
        {
            yield return enumerator.Current.Property;
        }
    }

    public static string GetBoundPropertyPath(this DependencyObject target, DependencyProperty dp)
    {
        // Returns null when the property has no binding expression or the binding has no path.
        return BindingOperations.GetBindingExpression(target, dp)?.ParentBinding?.Path?.Path;
    }

    public static object GetDataContext(this DependencyObject dependencyObject)
    {
        // Returns null for objects that are neither FrameworkElement nor FrameworkContentElement,
        // or whose DataContext is null.
        return (dependencyObject as FrameworkElement)?.DataContext
               ?? (dependencyObject as FrameworkContentElement)?.DataContext;
    }

    public static IEnumerable<DependencyProperty> GetDependencyProperties(this Type type)
    {
        // A null type returns null rather than an empty sequence. Without FlattenHierarchy only
        // fields declared on the type itself are found, and a matching field that is not a
        // DependencyProperty yields a null entry.
        return type?
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(o => o.Name.EndsWith("Property"))
            .Select(o => o.GetValue(null) as DependencyProperty);
    }
}
