/*
 * Picks the style for each tree row by item type. A SweptPathModel row gets ChildStyle, with its
 * HideCommand stored in the container's Tag. Any other item is read as a SweptPathGroupModel and
 * gets HeaderStyle, with the group's HideAllCommand in Tag.
 */
using Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.ViewModels;
using Mitero.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl
{
    internal class TreeViewStyleSelector : StyleSelector
    {
        public Style ChildStyle { get; set; }
        public Style HeaderStyle { get; set; }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Only UITreeViewItem containers are styled here; for any other container null is
            // returned, so no style is chosen by this selector.
            if (container is UITreeViewItem uITreeViewItem)
            {
                SweptPathGroupModel rootModel = item as SweptPathGroupModel;
                SweptPathModel treeHeader = item as SweptPathModel;
                if (treeHeader == null)
                {
                    uITreeViewItem.Tag = rootModel.HideAllCommand;
                    return HeaderStyle;
                }
                uITreeViewItem.Tag = treeHeader.HideCommand;
                return ChildStyle;
            }
            return null;
        }
    }
}
