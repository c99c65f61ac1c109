using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Utilities;
using System;

namespace Mitero.WPF.Services
{
    /// <summary>
    /// Represents a set of dialog properties including its type and dimensions.
    /// </summary>
    public class DialogSet
    {
        /// <summary>
        /// Gets or sets the type name of the dialog.
        /// </summary>
        public String DialogType { get; set; }


        /// <summary>
        /// Gets or sets the height of the dialog.
        /// </summary>
        public Double Height { get; set; }
    
        /// <summary>
        /// Gets or sets the left-edge position of the dialog relative to its container or screen.
        /// </summary>
        public Double Left { get; set; }     

        /// <summary>
        /// Gets or sets the top-edge position of the dialog relative to its container or screen.
        /// </summary>
        public Double Top { get; set; }  

        /// <summary>
        /// Gets or sets the width of the dialog. 
        /// </summary>
        public Double Width { get; set; }

        /// <summary>
        /// Initializes the dialog set based on the properties of a WindowDialog instance.
        /// </summary>
        /// <param name="dialog">The window dialog from which to initialize the dialog set.</param>
        internal void Initialize(WindowDialog dialog)
        {
            // The key is the content's type name, which must match the property name used by the
            // settings lookup.
            DialogType = dialog.Content.GetType().Name;

            // Records the dialog's final bounds so the next opening of the same content type can
            // restore them.
            Left = dialog.Left;
            Top = dialog.Top;            
            Width = dialog.Width;
            Height = dialog.Height;
        }
    }
}
