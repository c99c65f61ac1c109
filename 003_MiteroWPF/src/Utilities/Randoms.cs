/*
 * One random generator for the whole library, so that values drawn in quick succession differ.
 */
namespace Mitero.WPF.Utilities;

public static class Randoms
{
    public static Random RND { get; } = new Random();

    /// <summary>
    /// A random colour index of the CAD palette, 1 to 255.
    /// </summary>
    public static int GetColor()
    {
        return RND.Next(1, 256);
    }
}
