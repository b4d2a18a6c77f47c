/*
 * Code-behind for a borderless info panel: dragging its thumb moves the host window, the close
 * button closes it, and a toggle swaps the property grid's selected object between a
 * RasterBasicInfoVM summary and a fuller RasterInformationVM. Each direction reads the file path
 * from the view model currently shown and builds the other one, so both views stay on the same
 * raster file and the header is rebuilt each time.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.Resources;

    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using ViewModels;

    /// <summary>
    /// Interaction logic for RasterBasicInfo.xaml
    /// </summary>
    public partial class RasterBasicInfo
    {
        #region Constructors

        public RasterBasicInfo()
        {

            InitializeComponent();
        }
        #endregion Constructors

        #region Events
        /// <summary>
        /// Moves the host window by the drag offsets; a maximized window stays where it is.
        /// </summary>
        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Window owner = Window.GetWindow(this);
            if (owner != null && owner.WindowState != WindowState.Maximized)
            {
                owner.Top += e.VerticalChange;
                owner.Left += e.HorizontalChange;
            }
        }

        /// <summary>
        /// Closes the whole host window, not just the panel; nothing happens outside a window.
        /// </summary>
        private void InfoPopupCloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Window owner = Window.GetWindow(this);
            if (owner != null)
            {
                owner.Close();
            }
        }

        #endregion Events

        private void ViewMoreInfo_OnClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so unchecked and indeterminate both lead to the basic
            // view.
            if (MoreInfoButton.IsChecked == true)
            {
                this.MoreInfoButton.Content = Strings.ResourceManager.GetString("Info_Popup_ViewBasicInfo");
                var calculatorVm = this.DataContext as CalculatorViewModel;
                if (rasterPropertyGrid.SelectedObject is RasterBasicInfoVM)
                {
                    var inputSelected = (this.rasterPropertyGrid.SelectedObject as RasterBasicInfoVM).RasterFileName;
                    if (!string.IsNullOrEmpty(inputSelected))
                    {
                        // Header is the localized Info label plus the file name without extension,
                        // e.g. C:\data\dem.tif gives Info dem.
                        InfoPopupHeader.Text = Strings.ResourceManager.GetString("Info") + " " + System.IO.Path.GetFileNameWithoutExtension(inputSelected);

                        var rasterInfo = new RasterInformationVM(
                        new string[] { inputSelected }, true, false);
                        if (calculatorVm != null)
                        {
                            // For every calculator input whose GridPath differs from the shown
                            // file, SelectedRaster is set to the first CombinedRasterList entry
                            // with a matching FileName, or null when none matches.
                            foreach (var input in calculatorVm.Inputs)
                            {
                                if (input.GridPath != inputSelected)
                                {
                                    rasterInfo.RecentInputFileUpload.SelectedRaster = rasterInfo.RecentInputFileUpload.CombinedRasterList.FirstOrDefault(x => x.FileName == inputSelected);
                                }
                            }
                        }

                        if (rasterInfo != null)
                        {
                            rasterInfo.RefreshRasterInfoData(inputSelected);
                            this.rasterPropertyGrid.SelectedObject = rasterInfo;
                        }
                    }
                }
            }
            else
            {
                // Going back needs a RasterInformationVM in the grid; its Path seeds a new
                // RasterBasicInfoVM, so earlier basic view state is not kept.
                this.MoreInfoButton.Content = Strings.ResourceManager.GetString("Info_Popup_ViewMoreInfo");
                if (rasterPropertyGrid.SelectedObject is RasterInformationVM)
                {
                    var inputSelected = (this.rasterPropertyGrid.SelectedObject as RasterInformationVM).Path;
                    InfoPopupHeader.Text = Strings.ResourceManager.GetString("Info") + " " + System.IO.Path.GetFileNameWithoutExtension(inputSelected);
                    var rasterBasicInfo = new RasterBasicInfoVM(inputSelected);
                    this.rasterPropertyGrid.SelectedObject = rasterBasicInfo;
                }     
            }
        }

        /// <summary>
        /// Forwards the request unchanged to viewModel_RequestFileBrowser.
        /// </summary>
        private void rasterInfoVM_RequestFileBrowser(object sender, System.EventArgs e)
        {
            viewModel_RequestFileBrowser(sender, e);
        }
    }
}
