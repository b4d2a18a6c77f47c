/*
 * Hosts the editable list of grids to merge: rows in a DataGrid bound to a MultiGridSelectVM can
 * be reordered by dragging from the first displayed column, removed by button, context menu or
 * Delete key, and inspected in a popup info window. Mouse-down records the pressed row in rowIndex
 * and _selectedRowForDrag, mouse-move starts the drag, and drop moves the item inside
 * GridsToMerge, so these handlers depend on that shared state being set in that order. The removal
 * paths move the IsPrimary flag to the first remaining row when the primary one is deleted, and
 * some of them also shift the view model's primary index when an earlier row disappears. A
 * validation rule at the end checks that bound text parses as a float and flags the bound item.
 */
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for GridsToMergeControl.xaml
    /// </summary>
    public partial class GridsToMergeControl : UserControl
    {
        /// <summary>
        /// Row captured on a left press in the drag column; MouseMove starts a drag only while this
        /// is non-null and the button is still held, and releasing the button clears it.
        /// </summary>
        MergeGridItem _selectedRowForDrag = null;

        /// <summary>
        /// Index of the row pressed last, which Drop reads as the source position; it stays -1
        /// until a press lands on a row.
        /// </summary>
        int rowIndex = -1;

        /// <summary>
        /// Single reused info window, set back to null when it closes so the next request builds a
        /// new one.
        /// </summary>
        Window _infoWindow;

        public GridsToMergeControl()
        {
            InitializeComponent();
            // The preview (tunneling) event is used so the pressed row is captured before the
            // DataGrid handles the click itself.
            draggableGrid.PreviewMouseLeftButtonDown += draggableGrid_PreviewMouseLeftButtonDown;
            draggableGrid.MouseMove += draggableGrid_MouseMove;
            draggableGrid.Drop += draggableGrid_Drop;
            draggableGrid.MouseLeftButtonUp += draggableGrid_MouseLeftButtonUp;
        }

        private void RemoveBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each row's remove button carries its MergeGridItem as DataContext. Removing a
                // row before the primary one shifts the stored primary index down by one, e.g.
                // primary at 3 and row 1 removed gives 2; removing the primary itself hands the
                // flag to the new first row instead.
                var mergeVm = (MultiGridSelectVM)draggableGrid.DataContext;
                var btn = sender as Button;
                if (btn != null)
                {
                    var item = btn.DataContext as MergeGridItem;
                    bool isPrimaryGrid = false;
                    if (item.IsPrimary)
                    {
                        if (mergeVm.GridsToMerge.Count > 0)
                        {
                            isPrimaryGrid = true;
                        }
                    }

                    // Must run before Remove, while IndexOf can still find the item.
                    if (!isPrimaryGrid && mergeVm.GridsToMerge.IndexOf(item) < mergeVm.PrimaryGridIndex)
                    {
                        mergeVm.SetPrimaryGridIndex(mergeVm.PrimaryGridIndex - 1);
                    }
                    mergeVm.GridsToMerge.Remove(item);
                    if (isPrimaryGrid)
                    {
                        if (mergeVm.GridsToMerge.Count > 0)
                        {
                            mergeVm.GridsToMerge[0].IsPrimary = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user in an error box titled with the resource string
                // rather than propagated.
                MessageBox.Show(ex.Message, TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            var mergeVm = (MultiGridSelectVM)draggableGrid.DataContext;
            // Native handle used as the info window owner when the control has no WPF parent
            // window; it stays zero without a view model.
            IntPtr rasterVmOwner = IntPtr.Zero;
            if (mergeVm != null)
                rasterVmOwner = mergeVm.NativeOwner;

            var btn = sender as Button;
            if (btn != null)
            {
                var item = btn.DataContext as MergeGridItem;
                ShowBasicInfo(item.GridFileName, rasterVmOwner);
            }
        }

        private void draggableGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the pending drag so a later move without a fresh press does nothing.
            _selectedRowForDrag = null;
        }

        private void draggableGrid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && _selectedRowForDrag != null)
                {
                    // DoDragDrop blocks until the drop finishes; Drop reorders the collection
                    // meanwhile, and after a completed move the dragged item is selected again at
                    // its new position.
                    var dropEffect = DragDrop.DoDragDrop(draggableGrid, _selectedRowForDrag, DragDropEffects.Move);

                    if (dropEffect != DragDropEffects.None)
                    {
                        draggableGrid.SelectedItem = _selectedRowForDrag;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void draggableGrid_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Nothing is moved unless a press recorded a source row; the target row is found
                // by hit-testing each generated row against the drop point, and dropping on the
                // source row keeps the order.
                if (rowIndex < 0)
                    return;

                var currentRowIndex = GetCurrentRowIndex(e.GetPosition);
                if (currentRowIndex < 0)
                    return;

                if (currentRowIndex == rowIndex)
                {
                    return;
                }

                var mergeVm = (MultiGridSelectVM)draggableGrid.DataContext;

                // The view model's change handler is detached while the item is removed and
                // reinserted, so it does not see the intermediate remove and insert; the finally
                // block reattaches it even if the move throws.
                mergeVm.GridsToMerge.CollectionChanged -= mergeVm.GridsToMerge_CollectionChanged;
                try
                {
                    // The primary item is looked up before the move so its new index can be
                    // recomputed: with the primary at 2, dragging row 3 to row 1 removes index 3,
                    // inserts at 1, and pushes the primary to index 3.
                    var primaryItem = mergeVm.GridsToMerge[mergeVm.PrimaryGridIndex];
                    var draggedItem = mergeVm.GridsToMerge[rowIndex];
                    mergeVm.GridsToMerge.RemoveAt(rowIndex);
                    mergeVm.GridsToMerge.Insert(currentRowIndex, draggedItem);
                    if (primaryItem != null)
                    {
                        mergeVm.PrimaryGridIndex = mergeVm.GridsToMerge.IndexOf(primaryItem);
                    }
                }
                finally
                {
                    mergeVm.GridsToMerge.CollectionChanged += mergeVm.GridsToMerge_CollectionChanged;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Reaches non-public members by reflection, so it depends on those members existing under
        /// these names at run time; if either lookup returns null, the following call throws.
        /// </summary>
        private void RemoveCollectionChangedEvent(ObservableCollection<MergeGridItem> c)
        {
            //first get the static value of CollectionChanged event from ObservableCollection<T> class
            object eventInstance = typeof(ObservableCollection<MergeGridItem>).GetField("CollectionChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(c);

            var prop = c.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
            var eventList = (System.ComponentModel.EventHandlerList)prop.GetValue(c, null);

            //Get the handler by searching the static instance fetched in the prvious step
            System.Delegate d = eventList[eventInstance];

            //Remove the handler(if it's not null)
            eventList.RemoveHandler(eventInstance, d);
        }

        private void draggableGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Drags start only from cells in the first displayed column; clicks elsewhere,
                // including headers, clear any pending drag.
                int colIndex = GetColumnIndex((DependencyObject)e.OriginalSource);
                if (colIndex == 0)
                {
                    // e.GetPosition is passed in so each row can measure the mouse point in its
                    // own coordinates.
                    rowIndex = GetCurrentRowIndex(e.GetPosition);
                    if (rowIndex < 0)
                        return;
                    draggableGrid.SelectedIndex = rowIndex;
                    _selectedRowForDrag = draggableGrid.Items[rowIndex] as MergeGridItem;
                }
                else
                {
                    _selectedRowForDrag = null;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to the enclosing cell or column
        /// header; a header or no match gives -1, otherwise the column's DisplayIndex, which
        /// follows the on-screen order after columns are reordered.
        /// </summary>
        private int GetColumnIndex(DependencyObject dep)
        {
            while (dep != null && !(dep is DataGridCell || dep is System.Windows.Controls.Primitives.DataGridColumnHeader))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep == null)
                return -1;

            if (dep is DataGridCell)
            {
                DataGridCell cell = dep as DataGridCell;
                if (cell != null)
                {
                    return cell.Column.DisplayIndex;
                }
            }
            return -1;
        }

        private bool GetMouseTargetRow(Visual theTarget, GetPosition position)
        {
            if (theTarget == null)
                return false;
            // Descendant bounds are in the row's own coordinate space, so the mouse point is taken
            // relative to the row as well before the containment test.
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }

        private DataGridRow GetRowItem(int index)
        {
            // Returns null until the grid has generated its row containers, and ContainerFromIndex
            // also yields null for rows without a container, so such rows never match a hit test.
            if (draggableGrid.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return draggableGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        private int GetCurrentRowIndex(GetPosition pos)
        {
            int curIndex = -1;
            // Returns the first row whose bounds contain the point, or -1 when the point lies over
            // no generated row, e.g. in empty space below the last row.
            for (int i = 0; i < draggableGrid.Items.Count; i++)
            {
                DataGridRow itm = GetRowItem(i);
                if (GetMouseTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        private int GetCurrentColumnIndex(GetPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < draggableGrid.Columns.Count; i++)
            {
                DataGridRow itm = GetRowItem(i);
                if (GetMouseTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        /// <summary>
        /// Matches the signature of MouseEventArgs.GetPosition and DragEventArgs.GetPosition, so
        /// the hit-test helpers work for both mouse and drag events.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        private void ShowBasicInfo(string fileName, IntPtr owner)
        {
            // A null or empty file name shows nothing.
            if (!string.IsNullOrEmpty(fileName))
            {
                //we need to create a window for messagebox
                if (_infoWindow == null)
                {
                    // Borderless, transparent, resizable 350 by 300 window centred on the primary
                    // screen: on a 1920 by 1080 screen Left is (1920 - 350) / 2 = 785 and Top is
                    // (1080 - 300) / 2 = 390.
                    _infoWindow = new Window()
                    {
                        WindowStyle = WindowStyle.None,
                        SnapsToDevicePixels = true,
                        UseLayoutRounding = true,
                        ResizeMode = ResizeMode.CanResizeWithGrip,
                        AllowsTransparency = true,
                        Width = 350,
                        Height = 300,
                        Owner = Window.GetWindow(this),
                        Left = (SystemParameters.PrimaryScreenWidth - 350) / 2,
                        Top = (SystemParameters.PrimaryScreenHeight - 300) / 2
                    };
                    _infoWindow.Closing += infoWindow_Closing;
                    // When this control sits in no WPF window, the native handle from the view
                    // model becomes the owner instead, tying the popup to the host window.
                    if (_infoWindow.Owner == null && owner != IntPtr.Zero)
                    {
                        new WindowInteropHelper(_infoWindow)
                        {
                            Owner
                            = owner
                        };
                    }
                    // The grid-and-border shell is built once per window; each call below puts new
                    // content into the border.
                    Grid infoGrid = new Grid();
                    _infoWindow.Content = infoGrid;
                    Border infoBorder = new Border()
                    {
                        Background = Brushes.WhiteSmoke,
                        BorderBrush = Brushes.Silver,
                        BorderThickness = new Thickness(1),
                        Name = "InfoPopup"
                    };
                    infoGrid.Children.Add(infoBorder);
                }
                try
                {
                    // A new view model and RasterBasicInfo view are built on every call, so a
                    // reused window shows the latest requested file, headed by the Info string
                    // plus the file name without extension.
                    RasterBasicInfoVM basicInfoVm = new RasterBasicInfoVM(fileName, null);

                    var basicInfo = new RasterBasicInfo();
                    basicInfo.DataContext = this.DataContext;
                    basicInfo.InfoPopupHeader.Text = Strings.ResourceManager.GetString("Info") + " " + System.IO.Path.GetFileNameWithoutExtension(fileName);
                    basicInfo.rasterPropertyGrid.SelectedObject = basicInfoVm;

                    if (_infoWindow.Content is Grid infoGrid && (infoGrid.Children[0] is Border infoBorder))
                    {
                        infoBorder.Child = basicInfo;
                    }
                    _infoWindow.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        private void infoWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dropping the reference makes the next ShowBasicInfo build a new window, since WPF
            // cannot show a closed window again.
            _infoWindow = null;
        }

        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            try
            {
                // Dragging the resize thumb grows or shrinks the grid by the vertical delta; a
                // height WPF rejects, such as a negative one, throws and is ignored.
                draggableGrid.Height = draggableGrid.ActualHeight + e.VerticalChange;
            }
            catch (Exception) { }
        }

        private void draggableGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                DeleteSelectedGridItems();
            }
        }

        private void Context_Delete(object sender, RoutedEventArgs e)
        {
            DeleteSelectedGridItems();
        }

        /// <summary>
        /// Removes as many rows as were selected, reading SelectedIndex again after each removal;
        /// each removed row before the primary shifts the primary index down, and if the primary
        /// was among them the first remaining row becomes primary.
        /// </summary>
        private void DeleteSelectedGridItems()
        {
            bool primaryToDelete = false;
            var vm = (MultiGridSelectVM)draggableGrid.DataContext;
            int count = draggableGrid.SelectedItems.Count;

            for (int i = 0; i < count; i++)
            {
                // A negative index means nothing is left selected, so the remaining passes do
                // nothing.
                if (draggableGrid.SelectedIndex >= 0)
                {
                    int index = draggableGrid.SelectedIndex;
                    if (index < vm.GridsToMerge.Count)
                    {
                        if (vm.GridsToMerge[index].IsPrimary)
                        {
                            primaryToDelete = true;
                        }
                    }
                    vm.GridsToMerge.RemoveAt(index);
                    if (index < vm.PrimaryGridIndex)
                    {
                        vm.SetPrimaryGridIndex(vm.PrimaryGridIndex - 1);
                    }
                }
            }

            if (primaryToDelete)
            {
                if (vm.GridsToMerge.Count > 0)
                {
                    vm.GridsToMerge[0].IsPrimary = true;
                }
            }
        }
        private void DraggableGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                try
                {
                    var isPrimaryGridSelected = false;
                    var mergeVm = (MultiGridSelectVM)draggableGrid.DataContext;
                    var itemIndex = draggableGrid.SelectedItems.Count;
                    MergeGridItem itemToDelete = null;
                    // Selected items are walked from the last one; the primary item is set aside
                    // and removed after all others, then the first remaining row takes the primary
                    // flag. Exceptions here are ignored.
                    while (itemIndex != 0)
                    {
                        var mergeGridItem = (MergeGridItem)draggableGrid.SelectedItems[itemIndex - 1];
                        if (mergeGridItem.IsPrimary)
                        {
                            isPrimaryGridSelected = true;
                            itemToDelete = mergeGridItem;
                            itemIndex--;
                        }
                        else
                        {
                            mergeVm.GridsToMerge.Remove(mergeGridItem);
                            itemIndex--;
                        }
                    }

                    if (itemToDelete != null)
                        mergeVm.GridsToMerge.Remove(itemToDelete);
                    if (isPrimaryGridSelected)
                    {
                        if (mergeVm.GridsToMerge.Count > 0)
                        {
                            mergeVm.GridsToMerge[0].IsPrimary = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Validates text meant to be a float and records the outcome on the bound MergeGridItem
    /// through HasError.
    /// </summary>
    public class MergeFloatValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // This overload accepts every value; the check lives in the overload that receives the
            // binding expression, which WPF's binding engine calls.
            return new ValidationResult(true, null);
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo, BindingExpressionBase bindingExpression)
        {
            // The item whose HasError flag is updated is the binding's resolved source; when that
            // is not a MergeGridItem, only the result is returned.
            MergeGridItem item = (bindingExpression as BindingExpression).ResolvedSource as MergeGridItem;
            try
            {
                // Text is parsed with the current thread's culture, so decimal and grouping
                // separators follow that culture; empty text fails without changing HasError.
                if (((string)value).Length > 0)
                {
                    float.Parse((string)value, System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                    return new ValidationResult(false, Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
            }
            catch (Exception)
            {
                if (item != null)
                    item.HasError = true;
                return new ValidationResult(false, Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
            }
            if (item != null)
                item.HasError = false;
            return new ValidationResult(true, null);
        }
    }
}
