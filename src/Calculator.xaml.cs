/*
 * Code-behind for a raster calculator control whose CalculatorViewModel, taken from DataContext,
 * holds the input grids, variables, output settings and clip-extent options. Picking an entry in
 * the operation, function or expression lists inserts its text into the expression editor. An
 * expression entry can also add input and variable rows and register their aliases with the static
 * RasterCalcSyntaxProvider so the editor highlights them, and deleting rows removes those tags
 * again. Row helpers realize virtualized DataGrid rows and cells so that new rows can be focused
 * and the placeholder row's template swapped. _editingMode, raised when a cell prepares for edit
 * and cleared when a row edit ends, blocks the Delete key while typing. One static window shows
 * basic raster info and is rebuilt after each close.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Strings = TeltaTro.RasterEngine.UI.Resources.Strings;
using UserControl = System.Windows.Controls.UserControl;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class Calculator
    {
        /// <summary>
        /// Static, so every Calculator instance shares one info window; ShowBasicInfo creates it
        /// lazily and infoWindow_Closing sets it back to null so the next request builds a new
        /// window.
        /// </summary>
        private static Window _infoWindow;
        /// <summary>
        /// Handle used as the info window's owner only when neither this control's window nor the
        /// application main window can own it; IntPtr.Zero means no native owner.
        /// </summary>
        private IntPtr _nativeOwner = IntPtr.Zero;
        /// <summary>
        /// True from VariablePanel_OnPreparingCellForEdit until InputPanel_OnRowEditEnding; while
        /// set, InputPanel_PreviewKeyDown ignores the Delete key so it edits cell text instead of
        /// removing rows.
        /// </summary>
        private bool _editingMode;
        /// <summary>
        /// Captured once from the first row that DataGrid_OnLoadingRow sees, and later put back on
        /// the new-item placeholder row when it unloads.
        /// </summary>
        private ControlTemplate _defaultRowControlTemplate;
        private readonly ControlTemplate _newRowControlTemplate;
        public Calculator()
        {
            InitializeComponent();
            // Must follow InitializeComponent because InputPanel and its resources only exist
            // after it; FindResource throws if the key is missing.
            _newRowControlTemplate = (ControlTemplate)InputPanel.FindResource("NewRowTemplate");
            Init();
        }

        /// <summary>
        /// Calling Init again adds a second DataContextChanged subscription and repeats the syntax
        /// provider reset and reload.
        /// </summary>
        public void Init()
        {
            DataContextChanged += Calculator_DataContextChanged;
            RasterCalcSyntaxProvider.Reset();
            RasterCalcSyntaxProvider.FromEmbededResourceFile("RasterCalculatorSyntaxProvider.xml");
        }

        public IntPtr NativeOwner
        {
            set { _nativeOwner = value; }
        }

        /// <summary>In order to get the row you want  You have to scroll to it,  if the row you want is not in the viewport (visible on the grid )</summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private DataGridRow GetRow(DataGrid grid, int index)
        {
            // ContainerFromIndex yields null for a row the virtualizing grid has not generated
            // yet, which is when the scrolling path below is needed.
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row != null)
            {
                return row;
            }
            // UpdateLayout followed by ScrollIntoView makes the grid generate the container, so
            // the second lookup can find it; the found row also receives focus as a side effect.
            Action a = () =>
            {
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                if (row == null)
                {
                    return;
                }
                row.Focus();
            };
            // Invoke waits for the action to finish, so the captured row variable already holds
            // the result, or still null, when it is returned.
            Dispatcher.Invoke(DispatcherPriority.Background, a);
            return row;
        }


        /// <summary>
        /// Depth-first search that tests each child and then searches inside it before moving to
        /// the next sibling, returning the first visual of type T found or null when none exists.
        /// </summary>
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = null;

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T ?? GetVisualChild<T>(v);
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Gets the cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="column">zero based</param>
        /// <returns></returns>
        private DataGridCell GetCell(DataGrid grid, DataGridRow row, int column)
        {
            // A null row, for example from a failed GetRow, yields no cell.
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);

                // The presenter is missing until the row's template has been applied; scrolling
                // the row and column into view forces that before the second search.
                if (presenter == null)
                {
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    presenter = GetVisualChild<DataGridCellsPresenter>(row);
                }

                if (presenter == null)
                {
                    return null;
                }

                // column is the zero-based position within the presenter's generated cells.
                return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }
            return null;
        }

        private DataGridCell GetCell(DataGrid grid, int row, int column)
        {
            DataGridRow rowContainer = GetRow(grid, row);
            return GetCell(grid, rowContainer, column);
        }

        /// <summary>
        /// Matches the DispatcherOperationCallback signature, so the argument is ignored and null
        /// is returned. It applies the new-row template to the last row of InputPanel, realizing
        /// that row through GetRow if needed, and skips the relayout when the template is already
        /// set.
        /// </summary>
        private object ResetNewItemTemplate(object arg)
        {
            DataGridRow dataGridRow = GetRow(InputPanel, InputPanel.Items.Count - 1);
            if (dataGridRow != null && dataGridRow.Template != _newRowControlTemplate)
            {
                dataGridRow.Template = _newRowControlTemplate;
                dataGridRow.UpdateLayout();
            }
            return null;
        }

        private void Calculator_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        
        /// <summary>
        /// Handles rows of more than one grid, but only InputPanel rows get the file-browser hook.
        /// Removing the handler before adding it keeps exactly one subscription when a recycled row
        /// container is loaded again for the same item.
        /// </summary>
        private void DataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item != null)
            {
                if (ReferenceEquals(sender, InputPanel))
                {
                    var calcInputGrid = e.Row.Item as CalculatorInputGrid;
                    if (calcInputGrid != null)
                    {
                        calcInputGrid.RequestFileBrowser -= viewModel_RequestFileBrowser;
                        calcInputGrid.RequestFileBrowser += viewModel_RequestFileBrowser;
                    }
                }
            }

            // Only the first loaded row, from whichever grid loads first, decides the default
            // template.
            if (_defaultRowControlTemplate == null)
            {
                _defaultRowControlTemplate = e.Row.Template;
            }
        }

        /// <summary>
        /// Edit mode : When edit mode is on, only CellEditEnding is honorered.
        /// </summary>
        private void InputPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While a cell is being edited, Delete must act on the text, so the key is left to the
            // editor.
            if (_editingMode)
            {
                return;
            }
            if (Key.Delete == e.Key)
            {
                // Delete_OnClick ignores its sender and deletes the selected rows of the panel
                // chosen by tbVariables, whichever grid received the key.
                Delete_OnClick(sender, e);
            }
        }

        /// <summary>
        /// Remove the new Item template for the new item placeholder row.
        /// </summary>
        private void InputPanel_OnUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Unhooking here keeps items whose rows are unloaded or recycled from still raising
            // events into this control.
            var calcInputGrid = e.Row.Item as CalculatorInputGrid;
            if (calcInputGrid != null)
            {
                calcInputGrid.RequestFileBrowser -= viewModel_RequestFileBrowser;
            }
            // Only the placeholder row gets the default template back, so a recycled placeholder
            // container does not keep showing the new-row layout.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                if (e.Row.Template != _defaultRowControlTemplate)
                {
                    e.Row.Template = _defaultRowControlTemplate;
                    e.Row.UpdateLayout();
                }
            }
        }

        private void InputPanel_OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Cleared for every row edit ending, whether committed or cancelled, which re-enables
            // the Delete key.
            _editingMode = false;
            var dg = sender as DataGrid;
            if (dg != null)
            {
                // IsAddingNew means the row being finished was added through the placeholder. The
                // template reset runs at ApplicationIdle priority so it happens after the grid has
                // regenerated its rows, and Invoke blocks until then.
                var editableView = CollectionViewSource.GetDefaultView(dg.ItemsSource) as IEditableCollectionView;
                if (editableView != null && editableView.IsAddingNew)
                {
                    Dispatcher.Invoke(new DispatcherOperationCallback(ResetNewItemTemplate), DispatcherPriority.ApplicationIdle, dg);
                }
            }
        }

        #region ListBox Event handlers

        /// <summary>
        /// The list works like a button. After inserting, SelectedIndex is reset to -1 so choosing
        /// the same entry again raises SelectionChanged again; the reset itself raises an event
        /// with no added items, which the first check ignores.
        /// </summary>
        private void Operations_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count <= 0)
            {
                return;
            }
            var selectedKeyword = e.AddedItems[0] as RasterCalcKeyword;
            if (selectedKeyword != null)
            {
                // A trailing space keeps the next inserted token separate from the operator.
                expressionEditorCtrl.InsertText(selectedKeyword.Name + " ");
            }
            OperationsPopup.IsOpen = false;
            if (sender is ListBox)
                (sender as ListBox).SelectedIndex = -1;
        }

        private void Functions_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count <= 0)
            {
                return;
            }

            var selectedKeyword = e.AddedItems[0] as RasterCalcKeyword;
            if (selectedKeyword != null)
            {
                char seperator = ',';
                // The resource string "DecimalSeperator" takes precedence over the thread culture,
                // and only its first character is compared.
                var decimalSeparator = (Strings.ResourceManager.GetString("DecimalSeperator") ?? Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToCharArray()[0];

                string template = selectedKeyword.Template;
                // Example: when the decimal separator is ',', a template "Max(a,b)" is inserted as
                // "Max(a;b)" so argument commas cannot be read as decimal points; a template
                // without commas is unchanged.
                if (decimalSeparator == seperator)
                {
                    seperator = ';';
                    template = selectedKeyword.Template.Replace(",", seperator.ToString());
                }

                expressionEditorCtrl.InsertText(template);
                // Moves the caret back CursorPosFromEnd insertion positions. Example: "Sqrt()"
                // with a value of 1 leaves the caret between the parentheses. A null TextPointer
                // at the document start just leaves the caret where it is for that step.
                int counter = selectedKeyword.CursorPosFromEnd;
                while (counter-- > 0)
                {
                    TextPointer tp =
                        expressionEditorCtrl.RichSyntaxEditor.TextBox.CaretPosition.GetNextInsertionPosition(
                            LogicalDirection.Backward);
                    if (tp != null) expressionEditorCtrl.RichSyntaxEditor.TextBox.CaretPosition = tp;
                }
            }
            MathFunctionsPopup.IsOpen = false;
            if (sender is ListBox)
                (sender as ListBox).SelectedIndex = -1;
        }

        /// <summary>
        /// Inserts the template in the same way as Functions_OnSelectionChanged and then registers
        /// the inputs and variables the expression declares.
        /// </summary>
        private void Expressions_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count <= 0)
            {
                return;
            }
            var selectedKeyword = e.AddedItems[0] as RasterCalcKeyword;
            if (selectedKeyword != null)
            {
                char seperator = ',';
                var decimalSeparator = (Strings.ResourceManager.GetString("DecimalSeperator") ?? Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToCharArray()[0];

                string template = selectedKeyword.Template;
                if (decimalSeparator == seperator)
                {
                    seperator = ';';
                    template = selectedKeyword.Template.Replace(",", seperator.ToString());
                }

                expressionEditorCtrl.InsertText(template);
                int counter = selectedKeyword.CursorPosFromEnd;
                while (counter-- > 0)
                {
                    TextPointer tp =
                        expressionEditorCtrl.RichSyntaxEditor.TextBox.CaretPosition.GetNextInsertionPosition(
                            LogicalDirection.Backward);
                    if (tp != null)
                        expressionEditorCtrl.RichSyntaxEditor.TextBox.CaretPosition = tp;
                }
                // Each pair is an alias and its details. Aliases that are already known tags are
                // skipped. Any other alias gets a new input row and an entry in the "Inputs"
                // keyword group so the editor highlights it; an alias already in the group only
                // has its details updated.
                if (selectedKeyword.Inputs.Count > 0)
                {
                    var calcViewModel = DataContext as CalculatorViewModel;
                    if (calcViewModel != null)
                    {
                        foreach (var pair in selectedKeyword.Inputs)
                        {
                            if (RasterCalcSyntaxProvider.IsKnownTag(pair.Key))
                            {
                                continue;
                            }
                            calcViewModel.Inputs.Add(new CalculatorInputGrid(calcViewModel,pair.Key,pair.Value));
                            // The group is looked up for every pair and created with a DarkOrange
                            // colour on the first unknown input.
                            RasterCalcKeywordGroup varGroup = RasterCalcSyntaxProvider.KeywordGroups.FirstOrDefault(keywordGroup => keywordGroup.Name == "Inputs");
                            if (varGroup == null)
                            {
                                varGroup = new RasterCalcKeywordGroup("Inputs") { Color = Colors.DarkOrange };
                                RasterCalcSyntaxProvider.KeywordGroups.Add(varGroup);
                            }
                            if (varGroup.KeyWordsInGroup.ContainsKey(pair.Key))
                            {
                                varGroup.KeyWordsInGroup[pair.Key].Details = pair.Value;
                            }
                            else
                            {
                                varGroup.KeyWordsInGroup.Add(pair.Key, new RasterCalcKeyword(pair.Key, pair.Key, 0, pair.Value));
                            }
                        }
                    }
                }
                // Same handling as the inputs above, but it adds variable rows and uses a
                // "Variables" keyword group coloured purple.
                if (selectedKeyword.Variables.Count > 0)
                {
                    var calcViewModel = DataContext as CalculatorViewModel;
                    if (calcViewModel != null)
                    {
                        foreach (var pair in selectedKeyword.Variables)
                        {
                            if (RasterCalcSyntaxProvider.IsKnownTag(pair.Key))
                            {
                                continue;
                            }
                            calcViewModel.Variables.Add(new CalculatorVariableItem(calcViewModel,pair.Key, pair.Value));
                            RasterCalcKeywordGroup varGroup = RasterCalcSyntaxProvider.KeywordGroups.FirstOrDefault(keywordGroup => keywordGroup.Name == "Variables");
                            if (varGroup == null)
                            {
                                varGroup = new RasterCalcKeywordGroup("Variables") { Color = Colors.Purple };
                                RasterCalcSyntaxProvider.KeywordGroups.Add(varGroup);
                            }
                            if (varGroup.KeyWordsInGroup.ContainsKey(pair.Key))
                            {
                                varGroup.KeyWordsInGroup[pair.Key].Details = pair.Value;
                            }
                            else
                            {
                                varGroup.KeyWordsInGroup.Add(pair.Key, new RasterCalcKeyword(pair.Key, pair.Key, 0, pair.Value));
                            }
                        }
                    }
                }
            }
            // Runs even when no keyword was selected, so the editor rechecks syntax against any
            // tags just added.
            expressionEditorCtrl.Invalidate();
            ExprPopup.IsOpen = false;
            if (sender is ListBox)
                (sender as ListBox).SelectedIndex = -1;
        }

        /// <summary>
        /// Operations OnMouseEnter
        /// </summary>
        private void LBItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var lbItem = sender as ListBoxItem;
            if (lbItem != null)
            {
                // Operations and functions show Details even when it is null, which clears the
                // text block.
                var selectedKeyword = lbItem.Content as RasterCalcKeyword;
                if (selectedKeyword != null)
                {
                    SyntaxBlock.Text = selectedKeyword.Details;
                }
            }
        }

        /// <summary>
        /// Expressions OnMouseEnter
        /// </summary>
        private void LBExprItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var lbItem = sender as ListBoxItem;
            if (lbItem != null)
            {
                var selectedKeyword = lbItem.Content as RasterCalcKeyword;
                if (selectedKeyword != null)
                {
                    // For expressions a null Details keeps the text of the previous hovered item.
                    if (selectedKeyword.Details != null)
                    {
                        ExprSyntaxBlock.Text = selectedKeyword.Details;
                    }
                }
            }
        }

        /// <summary>
        /// Functions OnMouseEnter
        /// </summary>
        private void FunctionLBItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var lbItem = sender as ListBoxItem;
            if (lbItem != null)
            {
                var selectedKeyword = lbItem.Content as RasterCalcKeyword;
                if (selectedKeyword != null)
                {
                    FunctionSyntaxBlock.Text = selectedKeyword.Details;
                }
            }
        }

        #endregion

        #region Footer event Handlers

        /// <summary>
        /// Callback for Button Browse output File
        /// </summary>
        private void OutputGridBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // A FileUIEventArgs carries the current driver and path into FileSaveAsCommand, and
            // the command's chosen RequestedPath and DriverID are read back from the same object
            // after Execute returns.
            CalculatorViewModel viewModel = DataContext as CalculatorViewModel;
            FileUIEventArgs eventArgs = new FileUIEventArgs();
            if (viewModel != null)
            {
                // The string form of OutputRasterFieldType is set before the command runs, so it
                // is already current while the command executes.
                viewModel.DesiredOutputFieldType = viewModel.OutputRasterFieldType.ToString();
                eventArgs.DriverID = viewModel.DriverId;
                if (!string.IsNullOrEmpty(viewModel.OutputPath))
                {
                    eventArgs.CurrentPath = viewModel.OutputPath;
                }
                viewModel.FileSaveAsCommand.Execute(eventArgs);

                // The results are copied back unconditionally whenever the sender is a Button, so
                // OutputPath takes whatever RequestedPath holds after the command.
                var button = sender as Button;
                if (button != null && viewModel != null)
                {
                    viewModel.OutputPath = eventArgs.RequestedPath;
                    viewModel.DriverId = eventArgs.DriverID;
                }
            }
        }

        #endregion

        #region Buttons
        /// <summary>
        /// Handler for Add new Row at input or Varibles panel level
        /// </summary>
        private void AddRow_OnClick(object sender, RoutedEventArgs e)
        {
            // The target grid follows the toggle buttons; when neither tbInput nor tbVariables is
            // checked, nothing is added.
            var theGrid = InputPanel;
            
            if (tbInput.IsChecked==true)
            {
                AddNewInputGridRow();
            }
            else if(tbVariables.IsChecked == true)
            {
                theGrid = VariablePanel;
                AddNewVariableRow();
            }
            else
            {
                return;
            }
            // The new item is the last one. GetCell first tries to reach it synchronously,
            // realizing the row if it must.
            var theCell = GetCell(theGrid, theGrid.Items.Count - 1, 0);
            if (theCell == null)
            {
                // Retry after layout: scroll to the end and look up the last item's cell again. If
                // it still has none and there are at least two items, the item before it is tried,
                // and focus only moves if a cell is found.
                Action a = () =>
                                {
                                    theGrid.UpdateLayout();
                                    theGrid.ScrollIntoView(theGrid.Items[theGrid.Items.Count - 1]);
                                    theCell = GetCell(theGrid, theGrid.Items.Count - 1, 0);
                                    if (theCell == null && theGrid.Items.Count >= 2)
                                        theCell = GetCell(theGrid, theGrid.Items.Count - 2, 0);
                                    if (theCell == null)
                                    {
                                        return;
                                    }
                                    theCell.Focus();
                                };
                // BeginInvoke returns at once, so the check below focuses only a cell that was
                // found synchronously; otherwise focus moves later in the queued action.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, a);
            }
            if (theCell != null)
                theCell.Focus();
        }
        /// <summary>
        /// The item is built even when there is no view model but is only added to Inputs when one
        /// exists. The BeginEdit and EndEdit pair commits the default alias "Input?" as a completed
        /// edit when the constructor leaves the alias empty.
        /// </summary>
        private void AddNewInputGridRow()
        {
            var calcViewModel = DataContext as CalculatorViewModel;
            var item = new CalculatorInputGrid(calcViewModel);
            item.BeginEdit();
            if (string.IsNullOrEmpty(item.Alias))
            {
                item.Alias = "Input?";
            }
            item.EndEdit();

            if (calcViewModel != null) calcViewModel.Inputs.Add(item);
        }
        /// <summary>
        /// Same pattern as AddNewInputGridRow, using "Variable?" as the default alias and adding
        /// the item to Variables.
        /// </summary>
        private void AddNewVariableRow()
        {
            var calcViewModel = DataContext as CalculatorViewModel;
            var item = new CalculatorVariableItem(calcViewModel);
            item.BeginEdit();
            if (string.IsNullOrEmpty(item.Alias))
            {
                item.Alias = "Variable?";
            }
            item.EndEdit();

            if (calcViewModel != null) calcViewModel.Variables.Add(item);
        }

        /// <summary>
        /// Handler for deleting the selected rows at input or Varibles panel level
        /// </summary>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            // Uses InputPanel's selection unless tbVariables is checked, even when tbInput is not
            // checked either.
            System.Collections.IList list = InputPanel.SelectedItems;
            if (tbVariables.IsChecked ==true)
            {
                list = VariablePanel.SelectedItems;
            }
            var rowItems = new List<IEditableObject>();
            var calcViewModel = DataContext as CalculatorViewModel;
            if (calcViewModel != null)
            {
                bool primaryDeleted = false;
                // The selection is copied first because removing items from the source collection
                // changes SelectedItems during the loop; OfType also drops selected entries that
                // are not editable rows, such as the placeholder.
                rowItems.AddRange(
                    list.OfType<IEditableObject>().Select(row => row));
                foreach (IEditableObject item in rowItems)
                {
                    if (item is CalculatorInputGrid)
                    {
                        if ((item as CalculatorInputGrid).IsPrimary)
                        {
                            primaryDeleted = true;
                        }
                    }
                    if (tbVariables.IsChecked==true)
                        calcViewModel.Variables.Remove(item);
                    else
                        calcViewModel.Inputs.Remove(item);
                    // The alias tag is removed from the syntax provider so the editor stops
                    // highlighting it.
                    if(item is CalculatorInputGrid)
                        RasterCalcSyntaxProvider.RemoveVariableTag((item as CalculatorInputGrid).Alias);
                    if (item is CalculatorVariableItem)
                        RasterCalcSyntaxProvider.RemoveVariableTag((item as CalculatorVariableItem).Alias);
                }
                // Example: with three inputs, deleting the primary one at index 0 makes the new
                // first input primary and sets PrimaryGridIndex to 0; deleting all of them sets it
                // to -1.
                if (primaryDeleted)
                {
                    if (calcViewModel.Inputs.Count > 0)
                    {
                        calcViewModel.Inputs[0].IsPrimary = true;
                        calcViewModel.PrimaryGridIndex = 0;
                    }
                    else
                    {
                        calcViewModel.PrimaryGridIndex = -1;
                    }
                }
            }
            // Rechecks the expression syntax after removal, even when no view model was found.
            expressionEditorCtrl.Invalidate();
        }

        /// <summary>
        /// Handler for inserting the selected input or variable names into the expression
        /// </summary>
        private void Insert_OnClick(object sender, RoutedEventArgs e)
        {
            // Reads the selection of the panel chosen by tbVariables.
            IList<DataGridCellInfo> list = InputPanel.SelectedCells;
            if (tbVariables.IsChecked == true)
            {
                list = VariablePanel.SelectedCells;
            }
            foreach (DataGridCellInfo item in list)
            {
                // Only cells in the column displayed first count, so each selected row inserts its
                // alias once. With several selected rows the names are inserted back to back in
                // selection order, with no separator between them.
                if (item.Column.DisplayIndex == 0)
                {
                    var cellRow = item.Item as IEditableObject;
                    if (cellRow != null)
                    {
                        // Input rows supply their Alias; any other editable row is read as a
                        // CalculatorVariableItem.
                        string name = cellRow is CalculatorInputGrid ? (cellRow as CalculatorInputGrid).Alias : (cellRow as CalculatorVariableItem).Alias;
                        if (!string.IsNullOrEmpty(name))
                        {
                            expressionEditorCtrl.InsertText(name);
                        }
                    }
                }
            }
        }

        #endregion

        #region Input grid context menu event handlers

        /// <summary>
        /// Handler for 'Info...' button.
        /// </summary>
        private void InfoTool_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens one info dialog per selected row's first-column cell; each ShowDialog is
            // modal, so the dialogs appear one after another.
            foreach (DataGridCellInfo item in InputPanel.SelectedCells)
            {
                if (item.Column.DisplayIndex == 0)
                {
                    var gridItem = item.Item as CalculatorInputGrid;
                    if (gridItem != null)
                    {
                        string gridFileName;
                        {
                            gridFileName = gridItem.GridPath;
                        }
                        ShowBasicInfo(gridFileName);
                    }
                }
            }
        }

        /// <summary>
        /// An empty or null file name does nothing. Otherwise the window is built once and centred
        /// on the primary screen: for a 1920-pixel-wide screen, Left is (1920 - 500) / 2 = 710. For
        /// the owner it tries this control's window first, then the application main window, and
        /// finally the native handle set through NativeOwner via WindowInteropHelper.
        /// </summary>
        private void ShowBasicInfo(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (_infoWindow == null)
                {
                    _infoWindow = new Window
                    {
                        WindowStyle = WindowStyle.None,
                        SnapsToDevicePixels = true,
                        UseLayoutRounding = true,
                        ResizeMode = ResizeMode.CanResizeWithGrip,
                        AllowsTransparency = true,
                        Width = 500,
                        Height = 350,
                        Owner = Window.GetWindow(this),
                        Left = (SystemParameters.PrimaryScreenWidth - 500) / 2,
                        Top = (SystemParameters.PrimaryScreenHeight - 350) / 2
                    };

                    _infoWindow.Closing += infoWindow_Closing;

                    if (_infoWindow.Owner == null && Application.Current != null)
                    {
                        _infoWindow.Owner = Application.Current.MainWindow;
                    }
                    var helper = new WindowInteropHelper(_infoWindow);
                    if (_infoWindow.Owner == null && _nativeOwner != IntPtr.Zero)
                    {
                        helper.Owner = _nativeOwner;
                    }
                    // The Grid with a single Border is kept as the window content, and each call
                    // replaces only the Border's child with fresh info.
                    var grid = new Grid();
                    _infoWindow.Content = grid;

                    var border = new Border
                    {
                        Background = Brushes.WhiteSmoke,
                        BorderBrush = Brushes.Silver,
                        BorderThickness = new Thickness(1),
                        Name = "InfoPopup"
                    };

                    grid.Children.Add(border);
                }
                try
                {
                    var rasterPropertyGridItem = new RasterBasicInfoVM(fileName,null);
                    // When the raster info cannot be read, the method returns without showing the
                    // window, and the built window is kept for the next call.
                    if (rasterPropertyGridItem._rasterInfo == null)
                        return;
                    var basicInfo = new RasterBasicInfo
                    {
                        DataContext = DataContext,
                        InfoPopupHeader =
                        {
                            Text = TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("Info") + " " +
                                   System.IO.Path.GetFileNameWithoutExtension(fileName)
                        },
                        rasterPropertyGrid = {SelectedObject = rasterPropertyGridItem},
                    };
                    var windowContent = _infoWindow.Content as Grid;
                    if (windowContent != null)
                    {
                        var border = windowContent.Children[0] as Border;
                        if (border != null)
                            border.Child = basicInfo;
                    }

                    // ShowDialog blocks until the window closes; the Closing handler then clears
                    // _infoWindow, because a closed Window cannot be shown again.
                    _infoWindow.ShowDialog();
                }
                catch (Exception ex)
                {
                    // Failures while reading or showing the info are logged and reported through
                    // the message display handler under the localized "Error_Title" caption.
                    LogUtil.WriteLog(ex);
                    viewModel_RequestMessageDisplay(this, new MessageUIEventArgs
                    {
                        Message = ex.Message,
                        Caption = TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("Error_Title")
                    });
                }
            }
        }

        private void infoWindow_Closing(object sender, CancelEventArgs e)
        {
            _infoWindow = null;
        }

        #endregion


        /// <summary>
        /// When the current cell changes, invalidate the syntax which sets the syntax errors on the syntax control
        /// </summary>
        private void InputPanel_CellEditEnding(object sender, EventArgs e)
        {
            expressionEditorCtrl.Invalidate();
        }

        private void VariablePanel_OnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Set for every cell that enters edit mode; InputPanel_OnRowEditEnding clears it.
            _editingMode = true;
        }

        /// <summary>
        /// When passive selection handling is enabled and the user control is not active, a left
        /// click refreshes the clip-extent details from the first input's selected raster. Option
        /// value 1 fills rectangle-region details, and option value 2 fills map-extent details that
        /// include the raster name. Any exception, including First on an empty Inputs list, is
        /// ignored, so the base handler always runs.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                if (MiProAddInBase.PassiveSelectionEventHandlingEnabled)
                {
                    if (!MiMapBasicUtility.IsUserControlActive(WindowId))
                    {
                        var vm = DataContext as CalculatorViewModel;
                        if (vm != null)
                        {
                            if(vm.Inputs==null)
                            {
                                return;
                            }
                            if (vm.ClipExtentOptionsList.SelectedValue.Value == 1 )
                            {
                                if (vm.Inputs != null)
                                {
                                    vm.ClipExtentRegionDetails.FillRectangleRegionDetails(0,
                                    vm.Inputs.First().RasterFieldWithGridNamesVm.SelectedRaster.RasterCoordinateString);
                                }
                            }
                            if (vm.ClipExtentOptionsList.SelectedValue.Value == 2 )
                            {
                                 if (vm.Inputs != null)
                                {
                                    vm.ClipExtentRegionDetails.FillMapExtentDetails(vm.Inputs.First().RasterFieldWithGridNamesVm.SelectedRaster.Name,
                                        vm.Inputs.First().RasterFieldWithGridNamesVm.SelectedRaster.RasterCoordinateString);          
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
