using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Infrastructure.Enums;
using Mitero.WPF.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Mitero.WPF.Controls
{
    public class UIDataGrid : DataGrid
    {
        /// <summary>
        /// Used when no sort has been saved yet. It has the same three-part form that OnSorting
        /// stores.
        /// </summary>
        const string DEFAULTSORTSET = "VehicleLibraryViewModel.VehicleName.Ascending";
        public static readonly DependencyProperty ContextCommandItemsProperty = DependencyProperty.Register("ContextCommandItems", typeof(ObservableCollection<MiteroCommand>), typeof(UIDataGrid));
        public ObservableCollection<MiteroCommand> ContextCommandItems
        {
            get { return (ObservableCollection<MiteroCommand>)GetValue(ContextCommandItemsProperty); }
            set { SetValue(ContextCommandItemsProperty, value); }
        }
        public static ObservableCollection<MiteroCommand> GetContextCommandItems(DependencyObject obj)
        {
            return (ObservableCollection<MiteroCommand>)obj.GetValue(ContextCommandItemsProperty);
        }

        /// <summary>
        /// Copies the given List into a new ObservableCollection, so later changes to that list are
        /// not seen. Passing null sets the value to null.
        /// </summary>
        public static void SetContextCommandItems(DependencyObject obj, List<MiteroCommand> value)
        {
            obj.SetValue(ContextCommandItemsProperty, value == null ? null : new ObservableCollection<MiteroCommand>(value));
        }

        /// <summary>
        /// The default collection is created once; each instance is given its own collection in the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty CustomSortColumnsProperty = DependencyProperty.Register("CustomSortColumns", typeof(ObservableCollection<string>), typeof(UIDataGrid), new FrameworkPropertyMetadata(new ObservableCollection<string>(), FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, OnCustomSortColumnsChanged));
        public ObservableCollection<string> CustomSortColumns
        {
            get { return (ObservableCollection<string>)GetValue(CustomSortColumnsProperty); }
            set { SetValue(CustomSortColumnsProperty, value); }
        }

        public UIDataGrid()
        {
            SetCurrentValue(CustomSortColumnsProperty, new ObservableCollection<string>());
        }

        private static void OnCustomSortColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs on every rendered frame until the grid is unloaded, so the border keeps up with
            // rows being added, removed or resized. Each handler is removed before it is added, as
            // the template can be applied more than once.
            AttachHandlers();

            OnShowRowContextChanged(this,
                new DependencyPropertyChangedEventArgs(ShowRowContextProperty, ShowRowContext, ShowRowContext));
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            // Each generated column gets the grid's header style and a cell style, plus an element
            // style for checkbox and text columns. FindResource throws when a key is not found, so
            // these resources must be reachable from the grid.
            e.Column.HeaderStyle = base.ColumnHeaderStyle;

            if (e.Column is DataGridCheckBoxColumn dcc)
            {
                dcc.ElementStyle = FindResource("DefaultCheckBox") as Style;
            }

            if (e.Column is DataGridTextColumn dat)
            {
                dat.ElementStyle = FindResource("DefaultTextBlockStyle") as Style;
            }

            e.Column.CellStyle = FindResource("DataGridCellStyle1") as Style;
            // SortColumn runs before the base call, so a restored sort direction is already on the
            // column when the AutoGeneratingColumn event is raised.
            SortColumn(e);
            base.OnAutoGeneratingColumn(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Keeps the selected row visible, including a selection set from code or a binding.
            if (SelectedItem != null)
            {
                ScrollIntoView(SelectedItem);
            }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            base.OnSorting(eventArgs);
            // The base call has already sorted, so SortDirection holds the new direction. For
            // example, a VehicleLibraryViewModel sorted ascending on VehicleName stores
            // VehicleLibraryViewModel.VehicleName.Ascending. Nothing is saved without a
            // DataContext.
            if (DataContext != null)
                SweptPathUISettings.Instance.SortColumnName = $"{DataContext.GetType().Name}.{eventArgs.Column.SortMemberPath}.{eventArgs.Column.SortDirection}";
        }

        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
        }

        protected override void OnUnloadingRow(DataGridRowEventArgs e)
        {
            base.OnUnloadingRow(e);
            e.Row.MouseDoubleClick -= Row_MouseDoubleClick;
        }

        private static void OnShowRowContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }


        private void CheckRowCount(object? sender, EventArgs e)
        {
            double totalRowHeight = 0;

            foreach (var item in Items)
            {
                // ContainerFromItem returns null for items that have no generated row, and those
                // add no height.
                var row = (DataGridRow)ItemContainerGenerator.ContainerFromItem(item);

                if (row != null && row.IsVisible)
                {
                    totalRowHeight += row.ActualHeight;
                }
            }
            // A grid taller than its rows keeps all four border sides; otherwise the bottom side
            // is set to 0. For example, a 300-high grid with ten 25-high rows (250) keeps its
            // bottom border, but with twenty rows (500) it loses it.
            if (ActualHeight > totalRowHeight)
            {
                BorderThickness = new Thickness(Assets.ResourceValues.Doubles.GridLineWidth);
            }
            else
            {
                BorderThickness = new Thickness(Assets.ResourceValues.Doubles.GridLineWidth, Assets.ResourceValues.Doubles.GridLineWidth, Assets.ResourceValues.Doubles.GridLineWidth, 0);
            }
        }

        private void Row_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void SortColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            if (DataContext == null)
                return;

            string sortColumnName = Mitero.WPF.Services.SweptPathUISettings.Instance.SortColumnName;
            // An empty setting falls back to DEFAULTSORTSET. Fewer than three dot-separated parts
            // leaves nothing to restore.
            string[] sortGridColInfo = (string.IsNullOrEmpty(sortColumnName) ? DEFAULTSORTSET : sortColumnName).Split('.');

            if (sortGridColInfo.Length < 3)
                return;


            // The sort is restored only when the saved type name equals the DataContext's type
            // name, the saved member equals this column's property, and the third part parses as a
            // ListSortDirection.
            if (sortGridColInfo[0] == DataContext.GetType().Name && sortGridColInfo[1] == e.PropertyName && Enum.TryParse<ListSortDirection>(sortGridColInfo[2], out ListSortDirection sortDirection))
            {
                e.Column.CanUserSort = true;
                // The direction is preset to the opposite of the wanted one, because the base sort
                // reverses a column's current direction. Saved Ascending: preset Descending, and
                // the sort gives Ascending. Saved Descending: preset Ascending, and the sort gives
                // Descending. With no saved setting the preset is Descending, so the result is
                // Ascending.
                e.Column.SortDirection = string.IsNullOrEmpty(sortColumnName) || sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                DataGridSortingEventArgs eventArgs = new DataGridSortingEventArgs(e.Column);
                // This goes through the override above, so the restored sort is saved again.
                OnSorting(eventArgs);
            }
        }

        private void UIDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Only columns whose header text appears in CustomSortColumns, over a ListCollectionView,
            // get this handling; all others fall through to the built-in sort.
            if (CustomSortColumns?.Contains(e.Column.Header.ToString()) == true &&
                CollectionViewSource.GetDefaultView(this.ItemsSource) is ListCollectionView lcv)
            {
                e.Handled = true;

                // Ascending becomes Descending, and Descending or unsorted becomes Ascending.
                // Because e.Handled stops the built-in sort, the direction has to be set on the
                // column here.
                ListSortDirection direction = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                e.Column.SortDirection = direction;
                lcv.CustomSort = new NumericStringComparer(direction, e.Column.Header.ToString());
            }

        }

        private void UIDataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes everything AttachHandlers added, which stops the per-frame check while
            // unloaded. It then adds a one-shot Loaded handler, so a grid that is removed and
            // shown again gets its handlers back.
            Unloaded -= UIDataGrid_Unloaded;
            Sorting -= UIDataGrid_Sorting;
            CompositionTarget.Rendering -= CheckRowCount;
            Loaded -= UIDataGrid_Loaded;
            Loaded += UIDataGrid_Loaded;
        }

        private void UIDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Removes itself first, so it runs only once per reload.
            Loaded -= UIDataGrid_Loaded;
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            CompositionTarget.Rendering -= CheckRowCount;
            // CompositionTarget.Rendering is a static event, so this subscription keeps the grid
            // reachable until Unloaded removes it.
            CompositionTarget.Rendering += CheckRowCount;
            Sorting -= UIDataGrid_Sorting;
            Sorting += UIDataGrid_Sorting;
            Unloaded -= UIDataGrid_Unloaded;
            Unloaded += UIDataGrid_Unloaded;
        }
        /// <summary>
        /// Defaults to true and is marked AffectsRender.
        /// </summary>
        public static readonly DependencyProperty ShowRowContextProperty = DependencyProperty.Register("ShowRowContext", typeof(bool), typeof(UIDataGrid), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnShowRowContextChanged));
        public bool ShowRowContext
        {
            get { return (bool)GetValue(ShowRowContextProperty); }
            set { SetValue(ShowRowContextProperty, value); }
        }
    }
}
