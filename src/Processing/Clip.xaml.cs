/*
 * Hosts the raster clip tool's property grid and keeps it in step with the clip view model. When a
 * view model arrives as data context, the grid gets a ClipFilter, the control listens for the
 * model's property changes, and the model is bound to the grid. A change to the region type, or an
 * explicit InValidate notice, redraws the grid on the UI thread so that ClipFilter can show the
 * rows for the chosen region. Before a left click is handled, and while the control is not active,
 * the region details are refreshed from the selected raster.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    public partial class Clip : PropertyGridContainer
    {
        public Clip()
        {
            //Required to initialize variables
            InitializeComponent();

            //Load Rasterdictionary
            this.LoadResourceDictionary("ClipRasterDictionary.xaml");
            DataContextChanged += Clip_DataContextChanged;
        }

        private void Clip_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Any BaseVm is accepted here, while the refresh handler below acts only when the
            // model is a ClipViewModel.
            if (DataContext is BaseVm baseVm)
            {
                _propertyGrid.CustomFilter = new ClipFilter();
                baseVm.PropertyChanged += ViewModel_PropertyChanged;
                _propertyGrid.SelectedObject = baseVm;
            }
        }

        protected override void UserControlDataContextChanged(string processname = "")
        {
            base.UserControlDataContextChanged(processname);
            if (DataContext is ClipViewModel viewModel)
            {
                _propertyGrid.CustomFilter = new ClipFilter();
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                _propertyGrid.SelectedObject = viewModel;
            }
        }

        private void DatabindingError(object bindingExpression, Exception exception)
        {
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DataContext is ClipViewModel)
            {
                if (e.PropertyName == "SelectedRegionType" || e.PropertyName == "InValidate")
                {
                    // Dispatcher.Invoke runs the redraw on the control's UI thread, so notices
                    // raised from another thread still reach the grid.
                    Dispatcher?.Invoke(() =>
                    {
                        _propertyGrid.Invalidate();
                    }, DispatcherPriority.Normal);
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // Region details are refreshed only while the window is reported inactive; with no
                // raster selected, nothing is refreshed.
                if (!MiMapBasicUtility.IsUserControlActive(WindowId))
                {
                    if (DataContext is ClipViewModel clipViewModel)
                    {
                        if (clipViewModel.SelectedRaster == null)
                            return;

                        if (clipViewModel.ClipRegionTypesVm.SelectedValue.Key.Equals("Clip_Regn"))
                        {
                            clipViewModel.SetPolygonFile();
                        }
                        if (clipViewModel.ClipRegionTypesVm.SelectedValue.Key.Equals("Clip_Rect"))
                        {
                            if (clipViewModel.SelectedRaster != null)
                                clipViewModel.ClipRectangleRegionVm.FillRectangleRegionDetails(0, clipViewModel.SelectedRaster.RasterCoordinateString);
                        }

                        if (clipViewModel.ClipRegionTypesVm.SelectedValue.Key.Equals("Clip_MapExtent"))
                        {
                            if (clipViewModel.SelectedRaster != null)
                                clipViewModel.ClipRectangleRegionVm.FillMapExtentDetails(clipViewModel.SelectedRaster.FileName,
                                                                                     clipViewModel.SelectedRaster.RasterCoordinateString);
                        }
                    }
                }
            }

            catch (Exception)
            {
            }

            // Reached after a refresh or after a caught exception; the early return above, taken
            // when no raster is selected, skips this base handler.
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }

}
