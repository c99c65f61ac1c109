/*
 * Window handles and the visual tree: resolves a native handle to the WPF window that owns it,
 * tells whether a handle still names a live window, sets a native owner for a WPF window, gives a
 * window's (or an element's window's) handle, and walks the visual tree up to an ancestor or down
 * to descendants of a given type.
 */
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;

namespace Mitero.WPF.Utilities;

public static class WindowsEx
{
    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool IsWindow(IntPtr hWnd);

    /// <summary>
    /// The WPF window whose HwndSource has this handle; null for a zero handle or a native window.
    /// </summary>
    public static Window GetWindow(this IntPtr handle)
    {
        if (handle == IntPtr.Zero)
        {
            return null;
        }

        return HwndSource.FromHwnd(handle)?.RootVisual as Window;
    }

    /// <summary>
    /// True for a non-zero handle of a window that still exists.
    /// </summary>
    public static bool IsValidWindowHandle(this IntPtr handle)
    {
        return handle != IntPtr.Zero && IsWindow(handle);
    }

    /// <summary>
    /// Makes the native window the owner of the WPF window, so it stays on top of it.
    /// </summary>
    public static void SetWPFOwnerWindowFor(IntPtr owner, Window window)
    {
        new WindowInteropHelper(window).Owner = owner;
    }

    /// <summary>
    /// The handle of the window itself, or of the window that hosts the element; zero when there is
    /// none yet.
    /// </summary>
    public static IntPtr Handle(this DependencyObject element)
    {
        var window = element as Window ?? Window.GetWindow(element);
        return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
    }

    /// <summary>
    /// The nearest ancestor of type T, the element itself not included; null when there is none.
    /// </summary>
    public static T FindAncestor<T>(this DependencyObject element) where T : DependencyObject
    {
        var parent = GetParent(element);
        while (parent != null && parent is not T)
        {
            parent = GetParent(parent);
        }

        return parent as T;
    }

    /// <summary>
    /// Every descendant of type T, depth first; with a name, only those whose Name equals it.
    /// </summary>
    public static IEnumerable<T> FindDescendants<T>(this DependencyObject element, string name = null) where T : DependencyObject
    {
        if (element == null)
        {
            yield break;
        }

        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
        {
            var child = VisualTreeHelper.GetChild(element, i);
            if (child is T match && (name == null || (child as FrameworkElement)?.Name == name))
            {
                yield return match;
            }

            foreach (var descendant in FindDescendants<T>(child, name))
            {
                yield return descendant;
            }
        }
    }

    /// <summary>
    /// The first descendant of type T that meets the predicate (any, without one); null when none
    /// does.
    /// </summary>
    public static T FindDescendant<T>(this DependencyObject element, Func<T, bool> predicate = null) where T : DependencyObject
    {
        return FindDescendants<T>(element).FirstOrDefault(x => predicate?.Invoke(x) ?? true);
    }

    private static DependencyObject GetParent(DependencyObject element)
    {
        // Content elements (a Run, for example) are not visuals, so their logical parent is taken.
        return element is Visual || element is System.Windows.Media.Media3D.Visual3D
            ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
            : LogicalTreeHelper.GetParent(element);
    }
}
