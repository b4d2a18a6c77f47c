/*
 * Drives an editable grid of contour intervals in which each row holds a LineValue and a
 * RangeValueHigh, and one row's high meets the next row's line value. Inserts, deletes and cell
 * edits change the bound IntervalItems collection and then move the shared edge of a neighbouring
 * row so the ranges stay adjoining. Deletes and cell edits finish by pushing the first line value,
 * the last high value and the row count into the contour or polygonise model of the enclosing
 * property grid. The row loading, unloading and edit-ending handlers swap a special template onto
 * the grid's new-item placeholder row. Visual-tree helpers locate rows and cells so that row can
 * be put into editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.Controls
{

    public partial class ContourIntervals
    {
        /// <summary>
        /// Template of the first row ever loaded, kept so rows that leave the new-row look can get
        /// the ordinary template back.
        /// </summary>
        private ControlTemplate _defaultRowControlTemplate;
        /// <summary>
        /// Loaded only in the constructor, and only when adding rows is allowed; otherwise it stays
        /// null.
        /// </summary>
        private readonly ControlTemplate _newRowControlTemplate;
        /// <summary>
        /// Controls whether the grid shows its blank add row, whether the new-row template is
        /// loaded, and where Insert_OnClick places a row when nothing is selected.
        /// </summary>
        private bool _allowUserToAddNewRows = false;

        public ContourIntervals()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates IntervalGrid, and runs before any row
            // is generated.
            IntervalGrid.CanUserAddRows = _allowUserToAddNewRows;
            if (_allowUserToAddNewRows)
            {
                // The resource is looked up from the grid, so it must be reachable from
                // IntervalGrid's resources or its ancestors.
                _newRowControlTemplate =
                    (ControlTemplate) IntervalGrid.FindResource("NewRowTemplate");
            }
        }

        /// <summary>
        /// Hands the whole current selection to the view model's delete command when Delete is
        /// pressed. This happens only when the DataContext is a ClassifiedOptionsVm, the command
        /// can run and at least one row is selected; otherwise the key is left alone.
        /// </summary>
        private void InputPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                var vm = this.DataContext as ClassifiedOptionsVm;
                if (vm == null)
                {
                    return;
                }
                
                if (vm.DeleteRowCommand.CanExecute(null) && IntervalGrid.SelectedItems.Count > 0)
                {
                    vm.DeleteRowCommand.Execute(IntervalGrid.SelectedItems);
                }
            }
        }

        /// <summary>
        /// Deletes each selected row and widens the row above it to cover the removed range; for
        /// example, deleting the middle row of 0–10, 10–20, 20–30 leaves 0–20, 20–30. A removed
        /// first row has no row above, so the first remaining row simply becomes selected.
        /// Afterwards the model's min, max and count are refreshed. Nothing happens unless
        /// DataContext is a ContourOptionsViewModel.
        /// </summary>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            // The rows chosen before the first removal; each removal moves the grid's selection.
            var selectedLines = IntervalGrid.SelectedItems.Cast<object>().ToList();
            int index = 0;
            var vm = this.DataContext as ContourOptionsViewModel;
            ContourIntervalItem deleteLineDetails=null;
            ContourIntervalItem previousrowDetails=null;
            if (vm != null)
            {
                var listSize = selectedLines.Count;
                for (var i = 0; i < listSize; i++)
                {
                    // Looked up afresh on every pass because earlier removals shift the positions
                    // of the remaining rows.
                    index = IntervalGrid.Items.IndexOf(selectedLines[i]);
                    previousrowDetails = null;
                    if (index >= 0)
                    {
                        deleteLineDetails = (ContourIntervalItem)IntervalGrid.Items.GetItemAt(index);
                       
                        if (index == 0)
                        {
                            previousrowDetails = null;
                        }
                        else if (index == IntervalGrid.Items.Count - 1)
                        {
                            previousrowDetails = (ContourIntervalItem)IntervalGrid.Items.GetItemAt(index - 1);
                        }
                        else
                        {
                            previousrowDetails = (ContourIntervalItem)IntervalGrid.Items.GetItemAt(index - 1);
                        }
                    }
                    // The grid index is used directly on IntervalItems, which relies on the grid
                    // showing the items in the collection's order.
                    vm.IntervalItems.RemoveAt(index);
                    if (previousrowDetails != null)
                    {
                        // Copying the deleted row's high value keeps the ranges adjoining across
                        // the gap.
                        previousrowDetails.RangeValueHigh = deleteLineDetails.RangeValueHigh;

                        // Moving the selection to the surviving neighbour keeps a row selected
                        // after the removal.
                        IntervalGrid.SelectedItem = previousrowDetails;
                    }
                    else
                    {
                        
                        if (IntervalGrid.Items.Count > 0)
                            IntervalGrid.SelectedItem = IntervalGrid.Items[0];
                    }
                }
                UpdateMinMaxValues();
            }
        }

        /// <summary>
        /// Publishes the grid's span to the enclosing property grid's model. The minimum is the
        /// first row's LineValue, the maximum is the last row's RangeValueHigh, and the interval
        /// count is the number of rows; for example, rows 0–10 and 10–20 give 0, 20 and 2. Nothing
        /// is written for an empty grid, or when the property grid's DataContext is neither a
        /// ContoursViewModel nor a PolygoniseViewModel.
        /// </summary>
        private void UpdateMinMaxValues()
        {
            if (IntervalGrid != null && IntervalGrid.Items.Count == 0)
            {
                return;
            }
            var propGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this.ContourIntervalsGrid);
            if (propGrid != null)
            {
                var propGridDataContext = propGrid.DataContext;
                if (propGridDataContext is ContoursViewModel)
                {
                    var dataContext = propGridDataContext as ContoursViewModel;
                    dataContext.ContourModel.IntervalMinValue = (IntervalGrid.Items[0] as ContourIntervalItem).LineValue;
                    dataContext.ContourModel.IntervalMaxValue = (IntervalGrid.Items[IntervalGrid.Items.Count - 1] as ContourIntervalItem).RangeValueHigh;
                    dataContext.ContourModel.IntervalValue = (uint)this.IntervalGrid.Items.Count;
                }
                else if (propGridDataContext is PolygoniseViewModel )
                {
                    var dataContext = propGridDataContext as PolygoniseViewModel;
                    dataContext.PolygonizeModel.IntervalMinValue = (IntervalGrid.Items[0] as ContourIntervalItem).LineValue;
                    dataContext.PolygonizeModel.IntervalMaxValue = (IntervalGrid.Items[IntervalGrid.Items.Count - 1] as ContourIntervalItem).RangeValueHigh;
                    dataContext.PolygonizeModel.IntervalValue = (uint)this.IntervalGrid.Items.Count;
                }
            }
        }

        /// <summary>
        /// Builds a new item whose LineValue is lineDetails' line value plus half of
        /// selectedRowsCurrent's, and likewise for RangeValueHigh. A null argument counts as zeros,
        /// so lineDetails 10 with selected 20 gives 20.
        /// </summary>
        private ContourIntervalItem updateLineDetails(ContourIntervalItem selectedRowsCurrent, ContourIntervalItem lineDetails)
        {
            var changeRowValue = new ContourIntervalItem();
            double lineValue = 0;
            double rangeValueHigh = 0;
            double selectedRowLineValue = 0;
            double selectedRowRangeValueHigh = 0;
            if (lineDetails != null)
            {
                lineValue = lineDetails.LineValue;
                rangeValueHigh = lineDetails.RangeValueHigh;
            }
            if (selectedRowsCurrent != null)
            {
                selectedRowLineValue = selectedRowsCurrent.LineValue;
                selectedRowRangeValueHigh = selectedRowsCurrent.RangeValueHigh;
            }
            changeRowValue.LineValue = lineValue + (selectedRowLineValue / 2);
            changeRowValue.RangeValueHigh = rangeValueHigh + (selectedRowRangeValueHigh / 2);
            return changeRowValue;
        }

        /// <summary>
        /// Splits each selected row by adding a row between it and a neighbour; with no selection,
        /// the last row is used. With at most one row the grid is regenerated instead: the interval
        /// count on the enclosing contour or polygonise model is raised by one and that view model
        /// recalculates the rows. Any exception ends the work silently, and rows already inserted
        /// stay in place.
        /// </summary>
        private void Insert_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var vm = this.DataContext as ContourOptionsViewModel;
                ContourIntervalItem previousrowDetails;
                var selectedLines = IntervalGrid.SelectedItems;
                // If we haven't selected a row - select last line to insert the new line collection
                if (selectedLines != null && selectedLines.Count == 0)
                {
                    // Adding to SelectedItems also selects the last row in the grid, so the loops
                    // below act on it.
                    if (vm.IntervalItems?.Count > 0)
                        selectedLines.Add(vm.IntervalItems.Last());
                }
                var selectedLineDetails = new List<LineDetails>();
                
                foreach (ContourIntervalItem selectedItem in selectedLines)
                {
                    selectedLineDetails.Add(new LineDetails{lineValue = selectedItem.LineValue,rangeValueHigh = selectedItem.RangeValueHigh});
                }
                var index = 0;
            
                var isNewRowInserted = false;
                // A split needs two rows to average between, so a grid of zero or one rows is
                // rebuilt from the model's count instead.
                if (IntervalGrid.Items.Count <= 1)
                {
                    var propGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this.ContourIntervalsGrid);
                    if (propGrid != null)
                    {
                        var contourVM = propGrid.DataContext as ContoursViewModel;
                        if (contourVM != null)
                        {
                            contourVM.ContourModel.IntervalValue = (uint)IntervalGrid.Items.Count + 1;
                            contourVM.ResetIntervalsFromGivenCount();
                        }
                        else
                        {
                            var polyViewModel = propGrid.DataContext as PolygoniseViewModel;
                            // Any property grid whose DataContext is not a ContoursViewModel is
                            // treated here as holding a PolygoniseViewModel.
                            polyViewModel.PolygonizeModel.IntervalValue = (uint)IntervalGrid.Items.Count + 1;
                            polyViewModel.CalculateIntervals();
                        }
                    }
                }
                else
                {
                    foreach (var selectedItem in selectedLines)
                    {
                        // Position of the selected row in the grid; a negative result means it is
                        // not shown, and the row is skipped.
                        index = IntervalGrid.Items.IndexOf(selectedItem);

                        ContourIntervalItem nextrowDetails=null;
                        previousrowDetails = null;
                        isNewRowInserted = false;

                        if (index >= 0)
                        {
                            previousrowDetails = (ContourIntervalItem)IntervalGrid.Items.GetItemAt(index);
                            // For every row but the last, the neighbour is the row below.
                            if (index != IntervalGrid.Items.Count - 1)
                            {
                                nextrowDetails = (ContourIntervalItem)IntervalGrid.Items.GetItemAt(index + 1);
                            }
                            else
                            {
                                //If We are at the end of the list - then we need to pad out the last line so we've a value for interval.
                                nextrowDetails = (ContourIntervalItem)IntervalGrid.Items.GetItemAt(index - 1);
                                // Here the flag marks that the selected row is the last one and
                                // that its neighbour is the row above.
                                isNewRowInserted = true;
                            }

                            // Averages the two rows' line values; see calculateNewRowDetails.
                            var newLineCalc = calculateNewRowDetails(previousrowDetails, nextrowDetails, isNewRowInserted);

                            if (vm != null)
                            {
                                // Builds a fresh item from the computed values each time it is
                                // called, so the item is created at the moment of insertion.
                                Action<int> insertAction =
                                    delegate (int i)
                                    {
                                        var newItem = new ContourIntervalItem(newLineCalc.lineValue, newLineCalc.rangeValueHigh);
                                        vm.IntervalItems.Insert(i, newItem);
                                    };
                                if (selectedLines.Count == 0)
                                {
                                    //Index the new row Blank Row
                                    int newRowIndex = _allowUserToAddNewRows ? IntervalGrid.Items.Count - 1 : IntervalGrid.Items.Count;
                                    insertAction(newRowIndex);
                                }
                                // Middle case: the new row goes after the selected row, and the
                                // selected row's high shrinks to the new line value; for example,
                                // 0–10 above 10–20 becomes 0–5, then 5–10.
                                if (!isNewRowInserted)
                                {
                                    insertAction(index + 1);
                                    previousrowDetails.RangeValueHigh = newLineCalc.lineValue;
                                }
                                else
                                {
                                    // Last-row case: the new row goes just before the last row,
                                    // and the row above shrinks; for example, 10–20 above 20–30
                                    // becomes 10–15, then 15–20, then 20–30.
                                    insertAction(index);
                                    nextrowDetails.RangeValueHigh = newLineCalc.lineValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The line value is the average of the two rows' line values. The high is the neighbour's
        /// line value, or the current row's line value when it is the last row; as the last row,
        /// current 20 with neighbour 10 gives 15 up to 20. A null current row yields zeros, and
        /// nextRow must be non-null whenever currentRow is.
        /// </summary>
        private LineDetails calculateNewRowDetails(ContourIntervalItem currentRow, ContourIntervalItem nextRow, bool isLastRow)
        {
            var newLine = new LineDetails();
            double currentRowLineValue = 0, nextRowLineValue = 0;
            if (currentRow != null)
            {
                currentRowLineValue = currentRow.LineValue;
                nextRowLineValue = nextRow.LineValue;
                newLine.lineValue = (currentRowLineValue + nextRowLineValue) / 2;
                newLine.rangeValueHigh = nextRow.LineValue;
                if (isLastRow)
                {
                    newLine.rangeValueHigh = currentRow.LineValue;
                }
            }
            return newLine;
        }

        private void IntervalGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The first row loaded supplies the ordinary template for later restores.
            if (_defaultRowControlTemplate == null)
            {
                _defaultRowControlTemplate = e.Row.Template;
            }

            // The blank add row is identified by the placeholder object rather than by its
            // position.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            { 
                SetNewRowControlTemplate(e.Row);
            }
        }

        /// <summary>
        /// Gives the blank add row its special look: it applies the new-row template and puts a "+"
        /// button in the row header. Both the button and a left click on the row are wired to
        /// Row_MouseLeftButtonDown, which switches the row into editing. UpdateLayout applies the
        /// template at once. Exceptions are swallowed, so a failure does not leave this method.
        /// </summary>
        private void SetNewRowControlTemplate(DataGridRow row)
        {
            try
            {
                row.Template = _newRowControlTemplate;
                //place a button in the header that overlays the new
                //row's contents to allow the user to exit edit mode
                var newRowHeader = new Button
                {
                    Background = Brushes.Azure,
                    BorderThickness = new Thickness(0),
                    Width = 26,
                    HorizontalContentAlignment =
                        System.Windows.HorizontalAlignment.Center,
                    Content = "+",
                };
                // The row itself is passed as sender because the handler casts sender to
                // DataGridRow; the null event args are never read there.
                newRowHeader.Click += (o, args) => Row_MouseLeftButtonDown(row, null);
                row.Header = newRowHeader;
                row.MouseLeftButtonDown += Row_MouseLeftButtonDown;
                row.UpdateLayout();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When the placeholder row is unloaded while still wearing the new-row template, its
        /// ordinary template and empty header are restored, so the container does not keep the
        /// special look.
        /// </summary>
        private void IntervalGrid_OnUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item == CollectionView.NewItemPlaceholder
                && (e.Row.Template != _defaultRowControlTemplate))
            {
                e.Row.Template = _defaultRowControlTemplate;
                e.Row.Header = null;
                e.Row.UpdateLayout();
            }
        }

        /// <summary>
        /// Turns the placeholder row into an editable row: it restores the ordinary template, makes
        /// the row the current item, and finds a visible cell in column 0 or else column 1. It then
        /// focuses that cell and begins editing. If no placeholder cell can be found it falls back
        /// to the cells of the row just before the last grid item; with no cell at all, nothing is
        /// edited.
        /// </summary>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var row = sender as DataGridRow;
            if (row != null
                && (row.Item == CollectionView.NewItemPlaceholder)
                && (row.Template == _newRowControlTemplate))
            {
                row.Template = _defaultRowControlTemplate;
                row.Header = null;
                row.UpdateLayout();
                IntervalGrid.CurrentItem = row.Item;
                var cell = GetCell(IntervalGrid, IntervalGrid.Items.IndexOf(row.Item), 0);

                // ensuring this row becomes editable
                if (cell == null || cell.Visibility == Visibility.Hidden | cell.Visibility == Visibility.Collapsed)
                    cell = GetCell(IntervalGrid, IntervalGrid.Items.IndexOf(row.Item), 1);
                if (cell == null)
                {
                    if (IntervalGrid.Items.Count >= 2)
                    {
                        cell = GetCell(IntervalGrid, IntervalGrid.Items.Count - 2, 0);
                        if (cell == null || cell.Visibility == Visibility.Hidden | cell.Visibility == Visibility.Collapsed)
                            cell = GetCell(IntervalGrid, IntervalGrid.Items.Count - 2, 1);
                    }
                }
                if (cell == null)
                    return;
                cell.Focus();
                IntervalGrid.BeginEdit();
            }
        }

        /// <summary>
        /// Gets the specified row from the datagrid in its raw form (maybe null)
        /// </summary>
        private DataGridRow GetRow(DataGrid grid, int index)
        {
            // A row that is already generated is returned directly; virtualised rows have no
            // container until they are scrolled into view.
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row != null)
            {
                return row;
            }

            // Fallback: lays out the grid, scrolls the item into view so a container is generated,
            // fetches it again and gives it focus.
            Action action = () =>
            {
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                if (row == null)
                    return;
                row.Focus();
            };

            // Invoke runs the action synchronously, so the row assigned inside the lambda is
            // filled in by the time it is returned; it can still be null.
            this.Dispatcher.Invoke(DispatcherPriority.Background, action);
            return row;


        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T,
        /// checking each child before its own subtree, or null when none exists.
        /// </summary>
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++)
            {
                var visual = (Visual) VisualTreeHelper.GetChild(parent, i);
                child = visual as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(visual);
                }
                if (child != null)
                    break;

            }
            return child;
        }

        /// <summary>
        /// Finds the cell at a column index inside a row container through its cells presenter. If
        /// the presenter is not yet in the tree, the row and column are scrolled into view and the
        /// search is retried once. Returns null for a null row or when no cell container exists.
        /// </summary>
        private DataGridCell GetCell(DataGrid grid, DataGridRow row, int column)
        {
            if (row != null)
            {
                var presenter = GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter == null)
                {
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    presenter = GetVisualChild<DataGridCellsPresenter>(row);

                }
                // Cells inside the presenter are generated one per column, so the column index
                // selects a cell container.
                return (DataGridCell)presenter?.ItemContainerGenerator.ContainerFromIndex(column);
            }
            return null;
        }

        /// <summary>
        /// Gets the specified grid cell - ensures the row in which the cell lives has been generated
        /// </summary>
        private DataGridCell GetCell(DataGrid grid, int row, int column)
        {
            // May generate the row by scrolling it into view; see GetRow.
            var rowContainer = GetRow(grid, row);
            return GetCell(grid, rowContainer, column);
        }

        /// <summary>
        /// When a row commit ends while the view is adding a new item, schedules
        /// ResetNewItemTemplate so the blank add row regains its special template. Only the default
        /// view of the grid's ItemsSource is checked.
        /// </summary>
        private void IntervalGrid_OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var grid = sender as DataGrid;

            if (grid != null)
            {
                var view = CollectionViewSource.GetDefaultView(grid.ItemsSource) as IEditableCollectionView;
                if (view != null)
                {
                    if (view.IsAddingNew)
                    {
                        //the new row is about to be committed
                        //after this method finishes executing
                        //we will need to reassign the row's 
                        //template to retain our 'new row template'
                        //functionality once WPF has reloaded the row        
                        Dispatcher.Invoke(new DispatcherOperationCallback(ResetNewItemTemplate), 
                            DispatcherPriority.ApplicationIdle, grid);
                    }
                }
             }
        }

        /// <summary>
        /// Callback for the dispatcher call in IntervalGrid_OnRowEditEnding. The grid argument is
        /// not used; IntervalGrid is read instead. The last grid item's row is taken as the add
        /// row, and the template is reapplied only when it is missing. Returns null because the
        /// callback delegate requires a result.
        /// </summary>
        private object ResetNewItemTemplate(object arg)
        {
            var newRow = GetRow(IntervalGrid, IntervalGrid.Items.Count - 1);
            if (newRow != null && newRow.Template != _newRowControlTemplate)
            {
                SetNewRowControlTemplate(newRow);
            }
            return null;
        }

        /// <summary>
        /// Hides the footer of the RasterContainer found three parents above the property grid, and
        /// the casts require exactly that nesting. It then opens an "Intervals" tab holding a setup
        /// control bound to the contour or polygonise view model's interval view model.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var propGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this.ContourIntervalsGrid);
            if (propGrid != null)
            {

                ((RasterContainer)
                    ((FrameworkElement)
                        ((FrameworkElement)propGrid.Parent).Parent).Parent).
                    FooterVisibility = Visibility.Collapsed;

                var contourVM = propGrid.DataContext as ContoursViewModel;
                if (contourVM != null)
                {
                    var setup = new ContourIntervalSetup(contourVM)
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        VerticalContentAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        HorizontalContentAlignment = HorizontalAlignment.Left,
                        DataContext = contourVM.ContourIntervalVM
                    };

                    propGrid.AddTab("Intervals", setup, false);
                }
                else
                {
                    // Any other DataContext is treated here as a PolygoniseViewModel.
                    var polyVM = propGrid.DataContext as PolygoniseViewModel;

                    var setup = new PolygonizeIntervalSetup(polyVM)
                    {
                        VerticalAlignment = VerticalAlignment.Top,
                        VerticalContentAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        HorizontalContentAlignment = HorizontalAlignment.Left,
                        DataContext = polyVM.PolygonizeIntervalVM
                    };

                    propGrid.AddTab("Intervals", setup, false);
                }

            }
        }

        /// <summary>
        /// Resizes on drag: both the panel and the grid change by the drag's vertical change from
        /// their current rendered heights, so 200 with a change of −30 gives 170. A change that
        /// would make a height negative makes WPF throw, and the empty catch absorbs it.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                this.GridPanel.Height = this.GridPanel.ActualHeight + e.VerticalChange;
                this.IntervalGrid.Height = this.IntervalGrid.ActualHeight + e.VerticalChange;
            }
            catch
            {

            }
            
        }

        /// <summary>
        /// Checks an edited bound against the neighbouring rows. When the value passes, it moves
        /// the neighbour's shared edge so the ranges stay adjoining, then refreshes the model's
        /// min, max and count. The view model's IsValid reports whether the last edit passed, and
        /// unparsable text only clears IsValid. Returns early for a context that is not a
        /// ContourOptionsViewModel or a row with no interval item; any exception is swallowed.
        /// </summary>
        private void IntervalGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                double value = 0;
                var grid = sender as DataGrid;

                var contourOptionsViewModel = grid.DataContext as ContourOptionsViewModel;
                var intervalItem = e.Row.Item as ContourIntervalItem;
                if (contourOptionsViewModel == null || intervalItem == null)
                    return;
                var index = contourOptionsViewModel.IntervalItems.IndexOf(intervalItem);
               
                // Both error messages attach to the row's first binding expression, whichever
                // column was edited, and UpdateSource is called on that same expression.
                var bindingExpression = e.Row.BindingGroup.BindingExpressions[0];
                var errorMessageFromValue = new ValidationError(new DataErrorValidationRule(), bindingExpression,
                    "Error", new Exception(Strings.ResourceManager.GetString("Contour_Inerval_GreaterValue_validation")));
                var errorMessageToValue = new ValidationError(new DataErrorValidationRule(), bindingExpression,
                   "Error", new Exception(Strings.ResourceManager.GetString("Contour_Inerval_LesserValue_validation")));
              
                ContourIntervalItem preRowDetails = null;
                ContourIntervalItem nextRowDetails = null;
                // Neighbours are found by position in IntervalItems; each is null at its end of
                // the list.
                preRowDetails = index>0? contourOptionsViewModel.IntervalItems[index - 1] : null;
                nextRowDetails = index < contourOptionsViewModel.IntervalItems.Count - 1? contourOptionsViewModel.IntervalItems[index + 1] : null;

                // The editing element must be a TextBox; the text is read straight from the
                // editor.
                var currentEditingValue = ((TextBox)e.EditingElement).Text;

                // Display columns 0 and 1 edit the lower bound, which must be at least the
                // previous row's line value and strictly below the row's own high. When editing
                // 10–20 with 0–10 above, 12 passes and 25 fails.
                if (e.Column.DisplayIndex == 0 || e.Column.DisplayIndex == 1)
                {
                    if (double.TryParse(currentEditingValue, out value))
                    {
                        var isDataSourceUpdatedRequired = true;
                        if (preRowDetails != null && value < preRowDetails.LineValue)
                        {
                            intervalItem.LowerLimitIsValid = false;
                            Validation.MarkInvalid(bindingExpression, errorMessageFromValue);
                            isDataSourceUpdatedRequired = false;
                        }
                        // Both tests run, so either failure alone blocks the update.
                        if (value >= intervalItem.RangeValueHigh)
                        {
                            intervalItem.LowerLimitIsValid = false;
                            Validation.MarkInvalid(bindingExpression, errorMessageToValue);
                            isDataSourceUpdatedRequired = false;
                        }
                        if (isDataSourceUpdatedRequired)
                        {
                            Validation.ClearInvalid(bindingExpression);
                            intervalItem.LowerLimitIsValid = true;
                            // The row above ends where this one starts, so its high follows the
                            // new value; 12 turns 0–10 above into 0–12.
                            if (preRowDetails != null && value != preRowDetails.RangeValueHigh)
                            {
                                preRowDetails.RangeValueHigh = value;
                            }
                            bindingExpression.UpdateSource();
                            contourOptionsViewModel.IsValid = true;
                        }
                        else
                        {
                            contourOptionsViewModel.IsValid = false;
                        }
                    }
                    else
                    {
                        contourOptionsViewModel.IsValid = false;
                        
                    }

                }
                else if (e.Column.DisplayIndex == 2) //High Boundry Coulumn
                {
                    // The high bound must be strictly above the row's own line value and no more
                    // than the next row's high. With 0–10 above 10–20, editing the first row's
                    // high to 15 passes and 25 fails.
                    if (double.TryParse(currentEditingValue, out value))
                    {
                        var isDataSourceUpdatedRequired = true;
                        if (value <= intervalItem.LineValue)
                        {
                            intervalItem.UpperLimitIsValid = false;

                            Validation.MarkInvalid(bindingExpression, errorMessageFromValue);
                            isDataSourceUpdatedRequired = false;
                        }
                        if (nextRowDetails != null && value > nextRowDetails.RangeValueHigh)
                        {
                            intervalItem.UpperLimitIsValid = false;
                            Validation.MarkInvalid(bindingExpression, errorMessageToValue);
                            isDataSourceUpdatedRequired = false;
                        }
                        if (isDataSourceUpdatedRequired)
                        {
                            Validation.ClearInvalid(bindingExpression);
                            intervalItem.UpperLimitIsValid = true;
                            if (nextRowDetails != null && value != nextRowDetails.LineValue)
                            {
                                // The next row starts where this one ends, so 15 turns 10–20 below
                                // into 15–20.
                                nextRowDetails.LineValue = value;
                            }
                            bindingExpression.UpdateSource();
                            contourOptionsViewModel.IsValid = true;
                        }
                        else
                        {
                            contourOptionsViewModel.IsValid = false;
                        }

                    }
                    else
                    {
                        contourOptionsViewModel.IsValid = false;
                    }

                }
                // Runs after every edit that got past the early return, including rejected and
                // unparsable ones.
                UpdateMinMaxValues();
            }
            catch (Exception)
            {
            }
        }

        private void GridPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            //Checks whether the DataGrid is in edit-mode and attempts a commit
            IntervalGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            // The cell is committed before the row, so the cell's value reaches the item before
            // the row commit runs.
            IntervalGrid.CommitEdit(DataGridEditingUnit.Row, true);
            //Forces the DataGrid to update all its visual components
            IntervalGrid.InvalidateVisual();
        }

        /// <summary>
        /// Plain pair of a line value and a high bound that carries the computed values for a new
        /// row; a default instance holds zeros.
        /// </summary>
        public struct LineDetails
        {
            public double lineValue;
            public double rangeValueHigh;
        }
    }

}
