/*
 * Drives the cell-value panel through the CellValueViewModel found in DataContext. It listens for
 * the model replacing its captured-values table and rebinds the DataGrid to the new table's view.
 * Rows are deleted from that table by the button or the Delete key, and saving goes through the
 * model's CSV export, with any failure shown in a message box. The handlers also resize the value
 * viewer from a drag thumb and map the raster combo selection back onto the model's raster list by
 * display name.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for CellValueControl.xaml
    /// </summary>
    public partial class CellValueControl : BaseControl
    {
        public CellValueControl()
        {
            InitializeComponent();

            // Access the data source and control properties upon binding
            DataContextChanged += CellValueControl_DataContextChanged;
        }

        /// <summary>
        /// The control subscribes to each new view model so the grid can follow table replacements,
        /// and unsubscribes from the previous one. A DataContext that is not a CellValueViewModel is
        /// ignored.
        /// </summary>
        private void CellValueControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldCellValueViewModel = e.OldValue as CellValueViewModel;
            if (oldCellValueViewModel != null)
            {
                oldCellValueViewModel.PropertyChanged -= vm_PropertyChanged;
            }

            var cellValueViewModel = DataContext as CellValueViewModel;
            if (cellValueViewModel != null)
            {
                cellValueViewModel.PropertyChanged -= vm_PropertyChanged;
                cellValueViewModel.PropertyChanged += vm_PropertyChanged;
            }
        }

        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CapturedValuesDataGrid")
            {
                var cellValueViewModel = DataContext as CellValueViewModel;
                if (cellValueViewModel != null)
                {
                    CaptureDataPanel.ItemsSource = null;
                    CaptureDataPanel.ItemsSource = cellValueViewModel.CapturedValuesDataGrid.DefaultView;
                    return;
                }
                return;
            }
        }


        private void OnDelete_Click(object sender, RoutedEventArgs e)
        { 
            RemoveSelectedGridItems();
        }

        // Function to remove selected items in Grid 
        private void RemoveSelectedGridItems()
        {
            // The selected table rows are taken before the loop because SelectedItems shrinks as
            // rows go. Each selected row is removed itself, since the grid's indexes follow its
            // sorted view rather than the table; an empty selection skips the loop.
            var selectedRows = CaptureDataPanel.SelectedItems.OfType<DataRowView>().Select(x => x.Row).ToList();
            var cellValueViewModel = CaptureDataPanel.DataContext as CellValueViewModel;
            if (cellValueViewModel != null)
            {
                foreach (var row in selectedRows)
                {
                    cellValueViewModel.CapturedValuesDataGrid.Rows.Remove(row);
                }
            }
        }

        // Saving a file that represents captured collection data into CSV format.
        private void OnSave_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the CSV export, such as an IO error, is caught here. Its message
            // is shown under the Raster title with a stop icon, and the panel stays open.
            try
            {
                var cellValueViewModel = DataContext as CellValueViewModel;
                if (cellValueViewModel != null)
                {
                    cellValueViewModel.SaveDataTableToCSV();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        // Auto Generating columns for dataview header
        private void CaptureDataPanel_OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Every generated column gets the same star weight of 100, so the columns split the
            // width equally; four columns each get a quarter.
            e.Column.Width = new DataGridLength(100, DataGridLengthUnitType.Star);
        }

        // On the Delete key, remove the selected items
        private void CaptureDataPanel_OnKeyUp(object sender, KeyEventArgs e)
        {
            // The Delete key takes the same deletion path as the Delete Row button.
            if (e.Key == Key.Delete)
            {
                RemoveSelectedGridItems();
            }
        }

        private void Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The new height is the current rendered height plus the drag offset, so dragging down
            // 20 px on a 150 px viewer sets 170, and dragging up past the top sets 0. This fixes the
            // height rather than letting it size to content.
            CellValueScrollViewer.Height = Math.Max(0, CellValueScrollViewer.ActualHeight + e.VerticalChange);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // With no SelectedValuePath set, SelectedValue is the selected RasterViewModel itself.
            var selectedValue = comboBox.SelectedValue as RasterViewModel;

            if (selectedValue != null)
            {
                var displayName = selectedValue.DisplayName;
                var cellValueViewModel = DataContext as CellValueViewModel;
                // The lookup is by DisplayName in the same list the combo binds to. When names
                // repeat, the first raster with that name becomes SelectedRaster.
                cellValueViewModel.InputFile.SelectedRaster = cellValueViewModel.InputFile.CombinedRasterList.FirstOrDefault(x => x.DisplayName == displayName);
            }
        }
    }
}
