using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

/// <summary>
/// Mitero Lib's Extensions methods
/// </summary>
public static class Extension
{
    /// Transforms every entity of the list by the given matrix.
    /// matrix
    /// 	The transformation matrix.
    public static void TransformBy(this List<Entity> entities, Matrix3d matrix)
    {
        // Each entity is changed in place; a failure partway leaves the earlier entities already
        // transformed.
        foreach (var o in entities)
            o.TransformBy(matrix);
    }

    /// Dispose all the entities and clear the list.
    /// entities
    /// 	entities.
    public static void Dispose(this List<Entity> entities)
    {
        // Every entity is disposed before the clear, so no disposed object stays reachable through
        // the list.
        foreach (var o in entities)
            o.Dispose();
        entities.Clear();
    }

    /// Dispose all the curves and clear the list.
    /// curves
    /// 	curves.
    public static void Dispose(this List<Curve> curves)
    {
        // Same order as the entity overload: dispose each curve first, then empty the list so it
        // can be refilled.
        foreach (var o in curves)
            o.Dispose();
        curves.Clear();
    }

    /// <summary>
    /// Determines whether the specified value1 is almost equal.
    /// </summary>
    /// <param name="value1">The value1.</param>
    /// <param name="value2">The value2.</param>
    /// <param name="eps">The eps.</param>
    /// <returns> <c>true</c> if the specified value1 is almost equal; otherwise, <c>false</c>. </returns>
    public static bool AlmostEqualTo(this double value1, double value2, double eps = 1e-06)
    {
        // The test is strict, so a difference exactly equal to eps is not equal; with the default
        // 1e-06, 1.0 and 1.0000005 compare equal.
        return System.Math.Abs(value1 - value2) < eps;
    }
}
