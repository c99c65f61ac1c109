/*
 * Holds a snapshot of one dialog's placement. Initialize copies the window's left, top, width and
 * height together with its content's type name, and that name later stops the snapshot from being
 * restored onto a different kind of dialog.
 */
using Mitero.WPF.Controls.Dialogs;

namespace Mitero.WPF.Services
{
    public class DialogSet
    {
        public void Initialize(WindowDialog dialog)
        {
            DialogType = dialog.Content.GetType().Name;
            Left = dialog.Left;
            Top = dialog.Top;
            Width = dialog.Width;
            Height = dialog.Height;
        }
        public string DialogType { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
    }
}
