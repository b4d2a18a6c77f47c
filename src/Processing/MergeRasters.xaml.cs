/*
 * Drives the merge-rasters property grid. It loads a template dictionary, installs a
 * MergeOptionsFilter and a docked editor for MultiGridSelectVM. When a MergeViewModel arrives as
 * DataContext, it subscribes to that model and to its region-type and more-options sub-models, so
 * that certain property changes re-run the grid's filtering. A mouse press inside the control can
 * refresh the region details from the currently selected raster.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using System;
using System.ComponentModel;
using System.Windows;
using TeltaTro.RasterEngine.UI.Controls.Helpers.Extensions;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    /// <summary>
    /// Interaction logic for MergeRasters.xaml
    /// </summary>
    public partial class MergeRasters : PropertyGridContainer
    {
        public MergeRasters()
        {
            InitializeComponent();
            // The dictionary is loaded before FindResource below, because "MergeGridDisplay" is
            // expected to come from it.
            this.LoadResourceDictionary("MergeGridTemplateDictionary.xaml");
            this._propertyGrid.CustomFilter = new MergeOptionsFilter();
            this._propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = this.FindResource("MergeGridDisplay") as DataTemplate, ElementType = typeof(MultiGridSelectVM), PanelType = ItemDisplayPanelType.Dock });
            this.DataContextChanged += MergeRasters_DataContextChanged;
        }

        /// <summary>
        /// Subscriptions are made on every DataContext change that yields a MergeViewModel.
        /// MergeGridMoreOptions is optional, so it is guarded, while MergeRegionTypesVm is
        /// dereferenced directly.
        /// </summary>
        void MergeRasters_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MergeViewModel vm = this.DataContext as MergeViewModel;
            if (vm != null)
            {
                vm.PropertyChanged += Vm_PropertyChanged;
                vm.MergeRegionTypesVm.PropertyChanged += MergeRegionTypesVm_PropertyChanged;
                if (vm.MergeGridMoreOptions != null)
                {
                    vm.MergeGridMoreOptions.PropertyChanged += MergeGridMoreOptions_PropertyChanged;
                }
            }
        }

        void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "InValidate" is a signal name rather than a real property. Invoke runs the grid
            // refresh synchronously on the UI thread, so it also works when the model raises the
            // event from another thread.
            if (e.PropertyName == "InValidate")
            {
                this.Dispatcher.Invoke(new Action(() => { this._propertyGrid.Invalidate(); }), DispatcherPriority.Normal);
            }
        }

        void MergeRegionTypesVm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new region type changes which region fields apply, so the grid re-filters its
            // visible rows.
            if (e.PropertyName == "SelectedIndex")
            {
                this._propertyGrid.Invalidate();
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Region details are only refilled while passive selection handling is enabled and
                // this control is not the active user control for WindowId.
                if (TeltaTro.RasterEngine.OM.MiProAddInBase.PassiveSelectionEventHandlingEnabled && TeltaTro.RasterEngine.OM.MiMapBasicUtility.IsUserControlActive(WindowId) == false)
                {
                    MergeViewModel mergeVm = this.DataContext as MergeViewModel;
                    if (mergeVm!=null)
                    {
                        if (mergeVm.SelectedRaster == null)
                        {
                            // With no raster selected there is nothing to copy, and returning here
                            // also skips the base handler call below.
                            return;
                        }
                        // In rectangle mode, the raster's coordinate string fills rectangle region
                        // 0. In map-extent mode, the extent details are filled from the file name
                        // and coordinates. Any exception is swallowed so the click still goes
                        // through.
                        if (mergeVm.MergeRegionTypesVm.SelectedValue.Value == (int)RegionArea.Rectangle && mergeVm.SelectedRaster != null)
                        {
                            mergeVm.MergeTypeRectRegion.FillRectangleRegionDetails(0, mergeVm.SelectedRaster.RasterCoordinateString);
                        }
                        if (mergeVm.MergeRegionTypesVm.SelectedValue.Value == (int)RegionArea.MapExtent && mergeVm.SelectedRaster != null)
                        {
                            mergeVm.MergeTypeRectRegion.FillMapExtentDetails(mergeVm.SelectedRaster.FileName, mergeVm.SelectedRaster.RasterCoordinateString);
                        }
                    }
                    
                }
            }
            catch(Exception)
            { 
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Toggling IsMRTOutput changes which output options apply, so the grid is filtered again.
        /// </summary>
        void MergeGridMoreOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsMRTOutput")
            {
                this._propertyGrid.Invalidate();
            }
        }
    }
}
