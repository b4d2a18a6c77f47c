/*
 * Opens a batch-input panel from a Select File button inside a property grid. The click hides the
 * footer of the enclosing RasterContainer, wraps the MultiInputFileUpload of the grid's
 * IBatchProcessable in a new BatchInputControl, and adds it as an "Intervals" tab;
 * BatchInputControl later removes the tab and restores the footer. When that panel closes with
 * ApplyOptions set, the first selected raster of the upload list becomes the selected raster of
 * the batch view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Controls.Custom_Control;
using TeltaTro.RasterEngine.UI.Controls.Preferences;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Custom_Control
{
    /// <summary>
    /// Interaction logic for BatchInputSelector.xaml
    /// </summary>
    public partial class BatchInputSelector
    {
        public BatchInputSelector()
        {
            InitializeComponent();
        }

        private void SelectFile_Click(object sender, RoutedEventArgs e)
        {
            var propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(sender as DependencyObject);
            // Without a property grid ancestor there is no tab to add, so the click does nothing.
            if (propertyGrid == null) return;

            ((RasterContainer)((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Collapsed;
            // The grid's DataContext supplies both the upload list shown in the panel and the
            // raster selector that UpdateModelSettings writes to.
            var batchVm = propertyGrid.DataContext as IBatchProcessable;
            if (batchVm == null) return;
            var batchInputVm = batchVm.MultiInputFileUpload;

            var uc = new BatchInputControl
            {
                VerticalAlignment = VerticalAlignment.Top,
                VerticalContentAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                DataContext = batchInputVm
            };
            // The handler captures batchVm, so settings go to the view model that was current when
            // the panel opened, not to whatever the grid holds when it closes.
            uc.CloseMultiFileGriddingInputPanel += (o, arguments) =>
            {
                if (arguments.ApplyOptions)
                {
                    UpdateModelSettings(batchVm);
                }
            };

            propertyGrid.AddTab("Intervals", uc, false);
        }

        private void UpdateModelSettings(IBatchProcessable batchVm)
        {
             // Raised before the early return so anything bound to Count sees the new size even
             // when the list is empty.
             batchVm.MultiInputFileUpload.NotifyPropertyChanged("Count");
            // With no files the current raster selection is left as it was.
            if( batchVm.MultiInputFileUpload.Count <= 0)
                return;

            // Example: with selected rasters [A, B] the batch selector gets A; with a null
            // selector or an empty selection it is set to null.
            if (batchVm.MultiInputFileUpload.RasterInputSelector != null && batchVm.MultiInputFileUpload.RasterInputSelector.SelectedRasters.Any())
                batchVm.RasterInputSelector.SelectedRaster = batchVm.MultiInputFileUpload.RasterInputSelector.SelectedRasters[0];
            else
                batchVm.RasterInputSelector.SelectedRaster = null;
        }
    }
}
