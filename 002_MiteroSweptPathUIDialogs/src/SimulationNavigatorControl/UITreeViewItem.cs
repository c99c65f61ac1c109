using System.Windows;
using System.Windows.Controls;

namespace Mitero.WPF.Controls
{
    /// <summary>
    /// Tree view whose rows are UITreeViewItem, so TreeViewStyleSelector can style them.
    /// </summary>
    public class UITreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride() => new UITreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UITreeViewItem;
    }

    /// <summary>
    /// Tree view row whose Tag carries the row's command; its child rows are UITreeViewItem too.
    /// </summary>
    public class UITreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride() => new UITreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UITreeViewItem;
    }
}
