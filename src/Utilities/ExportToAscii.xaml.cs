/*
 * Hosts the export view model in a property grid. On a data-context change it installs
 * ExportFilter, subscribes to the model's notifications and hands the model to the grid. An
 * "InValidate" notification queues a grid refresh so the filter is applied again. A left mouse
 * press, when passive selection handling is enabled and this control's window is not the active
 * user control, refills the clip extent details from the selected raster.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.ViewModels.Utilities;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls.Utilities
{
    /// <summary>
    /// Interaction logic for ExportToAscii.xaml
    /// </summary>
    public partial class ExportToAscii : PropertyGridContainer
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportToAscii"/> class.
        /// </summary>
        public ExportToAscii()
        {
            InitializeComponent();
        }

        /// <summary>
        /// User control data context changed.
        /// </summary>
        /// <param name="processname">The processname.</param>
        protected override void UserControlDataContextChanged(string processname = "")
        {
            base.UserControlDataContextChanged(processname);

            ExportViewModel vm = this.DataContext as ExportViewModel;
            if (vm != null)
            {
                // The filter is in place before the grid receives the model, so the first display
                // is already filtered.
                _propertyGrid.CustomFilter = new ExportFilter();
                vm.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
                this._propertyGrid.SelectedObject = vm;
            }
        }

        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InValidate")
            {
                // BeginInvoke queues the refresh on the UI thread at Normal priority, and it runs
                // after the current notification returns.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    _propertyGrid.Invalidate();
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // When either condition fails, only the base mouse handling runs.
                if (TeltaTro.RasterEngine.OM.MiProAddInBase.PassiveSelectionEventHandlingEnabled && !MiMapBasicUtility.IsUserControlActive(WindowId))
                {
                    ExportViewModel vm = this.DataContext as ExportViewModel;
                    if (vm != null)
                    {
                        if (vm.SelectedRaster == null)
                            return;

                        // For a Region clip, the rectangle region details are filled from the
                        // raster's coordinate string, with 0 as the first argument.
                        if (vm.OutputClipExtentOption.ClipExtentType.SelectedValue.Key == (int)ClipExtentTypes.Region && vm.SelectedRaster != null)
                        {
                            vm.OutputClipExtentOption.ClipExtentRegionDetails.FillRectangleRegionDetails(0, vm.SelectedRaster.RasterCoordinateString);
                        }
                        // For a MapExtent clip, the details are filled from the raster's file name
                        // and coordinate string.
                        if (vm.OutputClipExtentOption.ClipExtentType.SelectedValue.Key == (int)ClipExtentTypes.MapExtent && vm.SelectedRaster != null)
                        {
                            vm.OutputClipExtentOption.ClipExtentRegionDetails.FillMapExtentDetails(vm.SelectedRaster.FileName, vm.SelectedRaster.RasterCoordinateString);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Runs whether or not the refill threw, because any exception above is swallowed.
            base.OnPreviewMouseLeftButtonDown(e);
        }

        #endregion
    }
}
