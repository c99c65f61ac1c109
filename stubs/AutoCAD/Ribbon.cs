// Stand-in of the host's ribbon types (namespace Autodesk.Windows): plain classes; the host stand-in has no ribbon
// unless something adds tabs to ComponentManager.Ribbon.
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        /// <summary>
        /// This stub's ribbon is never null, unlike the host, where Ribbon stays null until the
        /// ribbon has been created.
        /// </summary>
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public partial class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
    }

    public partial class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; } = new RibbonPanelSource();
    }

    public partial class RibbonPanelSource
    {
        public string Title { get; set; }
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public partial class RibbonItem
    {
        public string Text { get; set; }
        public string ToolTip { get; set; }
    }

    public partial class RibbonRowPanel : RibbonItem
    {
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }
}
