/*
 * Lets a native window handle (a WPF window's, or the host's) own a Windows Forms dialog.
 */
namespace Mitero.WPF.Utilities;

public class Win32WindowWrapper : System.Windows.Forms.IWin32Window
{
    public Win32WindowWrapper(IntPtr handle)
    {
        Handle = handle;
    }

    public IntPtr Handle { get; }
}
