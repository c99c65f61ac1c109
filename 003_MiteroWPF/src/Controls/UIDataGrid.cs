using Mitero.WPF.Assets;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Helpers.Commons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Mitero.WPF.Controls
{
    public class UIDataGrid : DataGrid
    {
        #region DependencyProperty
        private static void OnRowDoubleClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        public MiteroCommand RowDoubleClickCommand
        {
            get { return (MiteroCommand)GetValue(RowDoubleClickCommandProperty); }
            set { SetValue(RowDoubleClickCommandProperty, value); }
        }
        public static readonly DependencyProperty RowDoubleClickCommandProperty =
            DependencyProperty.Register("RowDoubleClickCommand", typeof(MiteroCommand),
                typeof(UIDataGrid), new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnRowDoubleClickCommandChanged));


        public static readonly DependencyProperty ContextCommandItemsProperty =
            DependencyProperty.Register("ContextCommandItems", 
                typeof(ObservableCollection<MiteroCommand>), typeof(UIDataGrid));
        public ObservableCollection<MiteroCommand> ContextCommandItems
        {
            get { return (ObservableCollection<MiteroCommand>)GetValue(ContextCommandItemsProperty); }
            set { SetValue(ContextCommandItemsProperty, value); }
        }
        /// <summary>
        /// Entries are matched against column header text. Each grid is given its own collection in
        /// the constructor, so headers added to one grid do not reach the others.
        /// </summary>
        public static readonly DependencyProperty CustomSortColumnsProperty
            = DependencyProperty.Register("CustomSortColumns", typeof(ObservableCollection<string>),
                typeof(UIDataGrid),
                new FrameworkPropertyMetadata(new ObservableCollection<string>(),
                FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, OnCustomSortColumnsChanged));
        public ObservableCollection<string> CustomSortColumns
        {
            get { return (ObservableCollection<string>)GetValue(CustomSortColumnsProperty); }
            set { SetValue(CustomSortColumnsProperty, value); }
        }

        public UIDataGrid()
        {
            SetCurrentValue(CustomSortColumnsProperty, new ObservableCollection<string>());
        }

        public static readonly DependencyProperty ShowRowContextProperty =
            DependencyProperty.Register("ShowRowContext", typeof(bool),
                typeof(UIDataGrid), new FrameworkPropertyMetadata(true, 
                    FrameworkPropertyMetadataOptions.AffectsRender, OnShowRowContextChanged));
        public bool ShowRowContext
        {
            get { return (bool)GetValue(ShowRowContextProperty); }
            set { SetValue(ShowRowContextProperty, value); }
        }

        public static ObservableCollection<MiteroCommand> GetContextCommandItems(DependencyObject obj) =>
            (ObservableCollection<MiteroCommand>)obj.GetValue(ContextCommandItemsProperty);

        public static void SetContextCommandItems(DependencyObject obj, List<MiteroCommand> value) =>
            obj.SetValue(ContextCommandItemsProperty,
                value == null ? null : new ObservableCollection<MiteroCommand>(value));
        #endregion

        #region Event Override
        /// <summary>
        /// Runs each time a template is applied and subscribes three handlers once each, which
        /// UIDataGrid_Unloaded removes and the Loaded handler attaches again. The ShowRowContext
        /// callback is invoked with the current value as both old and new, so it runs once with
        /// the template in place.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Loaded -= UIDataGrid_Loaded;
            Loaded += UIDataGrid_Loaded;
            AttachHandlers();
            OnShowRowContextChanged(this,
                new DependencyPropertyChangedEventArgs(ShowRowContextProperty, ShowRowContext, ShowRowContext));
        }

        /// <summary>
        /// The styles are assigned before base raises AutoGeneratingColumn, so handlers of that
        /// event see them and can still replace them. SortColumn runs here because each column
        /// exists only from this point on.
        /// </summary>
        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            e.Column.HeaderStyle = this.ColumnHeaderStyle;
            if (e.Column is DataGridCheckBoxColumn cheekboxColumn)
                cheekboxColumn.ElementStyle = FindResource("DefaultCheckBox") as Style;
            if (e.Column is DataGridTextColumn textColumn)
                textColumn.ElementStyle = FindResource("DefaultTextBlockStyle") as Style;
            e.Column.CellStyle = FindResource("DataGridCellStyle1") as Style;
            SortColumn(e);
            // PropertyChanged pushes every keystroke to the source instead of waiting for the cell
            // edit to commit.
            if (e.Column is DataGridTextColumn textcolumn)
                if (textcolumn.Binding is Binding binding)
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            base.OnAutoGeneratingColumn(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Runs after base so that SelectedItem already holds the new selection.
            base.OnSelectionChanged(e);
            if (SelectedItem != null)
                ScrollIntoView(SelectedItem);
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            // Base raises Sorting and, unless a handler marks it handled, applies the default
            // sort. After this call the column's SortDirection therefore holds the new direction,
            // whichever path set it.
            base.OnSorting(eventArgs);
            // The key has the form type name, sort path, direction, joined by dots, for example
            // "OrderViewModel.Name.Ascending"; SortColumn splits it on the same dots.
            if (DataContext != null)
                SortJsonSettings = $"{DataContext.GetType().Name}.{eventArgs.Column.SortMemberPath}.{eventArgs.Column.SortDirection}";
        }

        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
        }

        protected override void OnUnloadingRow(DataGridRowEventArgs e)
        {
            // Removes the double-click handler as the row container is released, so that a reused
            // container does not keep it.
            base.OnUnloadingRow(e);
            e.Row.MouseDoubleClick -= Row_MouseDoubleClick;
        }
        #endregion

        private static void OnCustomSortColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnShowRowContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on every rendered frame. Only rows that currently have a generated, visible
        /// container are counted, so virtualized rows add nothing to the sum.
        /// </summary>
        private void CheckRowCount(object? sender, EventArgs e)
        {
            double rowsTotalHeight = 0;
            // 1. 모든 행의 총 높이가 DataGrid 높이보다 작은지 확인
            foreach (var item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is DataGridRow row)
                {
                    if (row.IsVisible)
                        rowsTotalHeight += row.ActualHeight;
                }
            }

            // 2. 행 높이 합이 그리드보다 크면 ScrollBar가 존재함
            // 따라서 ActualHeight는 '가시 영역'의 높이이므로 그대로 사용합니다.
            if (this.ActualHeight > rowsTotalHeight)
            {
                BorderThickness = new Thickness(ResourceValues.Doubles.GridLineWidth);
            }
            else
            {
                // The bottom edge is zero here so that the last row's lower line is the only line
                // at the bottom.
                BorderThickness = new Thickness(ResourceValues.Doubles.GridLineWidth,
                                                ResourceValues.Doubles.GridLineWidth,
                                                ResourceValues.Doubles.GridLineWidth, 0);
            }
        }
        #region SortAction
        private static void OnSortJsonSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        public static readonly DependencyProperty SortJsonSettingsProperty =
            DependencyProperty.Register("SortJsonSettings", typeof(string),
                typeof(UIDataGrid), new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnSortJsonSettingsChanged));
        #endregion
        
        /// <summary>
        /// An empty string means no sort is saved, and SortColumn then falls back to an ascending
        /// sort on the first generated column it matches.
        /// </summary>
        public string SortJsonSettings
        {
            get { return (string)GetValue(SortJsonSettingsProperty); }
            set 
            { 
                SetValue(SortJsonSettingsProperty, value); 
            }
        }
        /// <summary>
        /// The default brushes are read from ResourceValues once, when the property is registered.
        /// </summary>
        public static readonly DependencyProperty RowSelectedBrushProperty =
            DependencyProperty.Register("RowSelectedBrush", typeof(SolidColorBrush),
                typeof(UIDataGrid),
                new FrameworkPropertyMetadata(ResourceValues.SolidColorBrushs.GraySelectedBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnRowSelectedBrushChanged));
        private static void OnRowSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        public SolidColorBrush RowSelectedBrush
        {
            get { return (SolidColorBrush)GetValue(RowSelectedBrushProperty); }
            set { SetValue(RowSelectedBrushProperty, value); }
        }

        public static readonly DependencyProperty RowMouseHoverBrushProperty =
            DependencyProperty.Register("RowMouseHoverBrush", typeof(SolidColorBrush),
                typeof(UIDataGrid),
                new FrameworkPropertyMetadata(ResourceValues.SolidColorBrushs.ControlMouseOverWhiteBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnRowMouseHoverBrushChanged));
        private static void OnRowMouseHoverBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        public SolidColorBrush RowMouseHoverBrush
        {
            get { return (SolidColorBrush)GetValue(RowMouseHoverBrushProperty); }
            set { SetValue(RowMouseHoverBrushProperty, value); }
        }

        #region Row Action
        private void Row_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region Column Action
        private void SortColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            // Without a DataContext there is no type name to match, and OnSorting would need one
            // to build its key.
            if (DataContext == null)
                return;
            if (!CanUserSortColumns)
                return;
            string? type = string.IsNullOrEmpty(SortJsonSettings) ?
                $"{DataContext.GetType().Name}.{e.Column.SortMemberPath}.Ascending" : SortJsonSettings;
            string[] settings = type.Split('.');
            // A key with fewer than three dot-separated parts is ignored. A sort path that itself
            // contains dots splits into extra parts, so settings[1] holds only its first segment.
            if (settings.Length < 3)
                return;

            if (settings[0] == DataContext.GetType().Name &&
                settings[1] == e.PropertyName &&
                Enum.TryParse(settings[2], out ListSortDirection sortDirection))
            {
                e.Column.CanUserSort = true;
                // The direction is preset to the opposite of the wanted one because the sort in
                // OnSorting flips it. Example: saved Ascending is preset to Descending, and the
                // sort turns it back to Ascending. With nothing saved, the preset is Descending,
                // so the first column ends up Ascending.
                e.Column.SortDirection = !string.IsNullOrEmpty(SortJsonSettings)
                    ? sortDirection == ListSortDirection.Ascending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending
                    : ListSortDirection.Descending;
                DataGridSortingEventArgs ea = new(e.Column);
                // This rewrites SortJsonSettings. On the first generated column, a setting that
                // was empty now names that column, so later columns no longer match the default
                // key.
                OnSorting(ea);
            }
        }

        #endregion


        #region Custom Sort
        private void UIDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            if (CustomSortColumns != null && CustomSortColumns.Contains(e.Column.Header.ToString()) &&
                CollectionViewSource.GetDefaultView(ItemsSource) is ListCollectionView view)
            {
                // Marking the event handled stops DataGrid from applying its own sort after this
                // handler returns.
                e.Handled = true;
                // Same flip rule as the default sort: a column that is unsorted or Descending
                // becomes Ascending, and an Ascending column becomes Descending.
                var sortOrder = e.Column.SortDirection == ListSortDirection.Ascending
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending;

                e.Column.SortDirection = sortOrder;

                // Setting CustomSort on the view replaces any sort descriptions it holds. The
                // comparer receives the new direction and the header text.
                view.CustomSort = new NumericStringComparer(sortOrder, e.Column.Header.ToString());
            }
        }

        private void UIDataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching these handlers keeps the per-frame Rendering subscription from holding the
            // grid in memory after it leaves the visual tree.
            Unloaded -= UIDataGrid_Unloaded;
            Sorting -= UIDataGrid_Sorting;
            CompositionTarget.Rendering -= CheckRowCount;
        }

        private void UIDataGrid_Loaded(object sender, RoutedEventArgs e) => AttachHandlers();

        private void AttachHandlers()
        {
            CompositionTarget.Rendering -= CheckRowCount;
            CompositionTarget.Rendering += CheckRowCount;
            Sorting -= UIDataGrid_Sorting;
            Sorting += UIDataGrid_Sorting;
            Unloaded -= UIDataGrid_Unloaded;
            Unloaded += UIDataGrid_Unloaded;
        }
        #endregion
    }
}
