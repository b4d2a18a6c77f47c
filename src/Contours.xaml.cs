/*
 * Hosts a property grid for contour options and keeps it in step with a ContoursViewModel. The
 * constructor installs the custom filter and a grid-view editor for the option view model. When
 * the data context becomes such a view model, the control assigns it to the grid and listens to
 * it, to its more-options object and to the region-area selector. Relevant property changes reset
 * a nested data grid's rows and redraw the property grid. A left click fills region details from
 * the selected raster when the rectangle or map-extent region mode is chosen.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using TeltaTro.RasterEngine.OM;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.ViewModels;
    using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

    /// <summary>
    /// Interaction logic for Contours.xaml
    /// </summary>
    public partial class Contours
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Contours"/> class.
        /// </summary>
        public Contours()
        {
            this.InitializeComponent();

            // The filter is in place before the data-context handler assigns any selected object
            // to the grid.
            this._propertyGrid.CustomFilter = new ContourCustomFilter();
            this._propertyGrid.Editors.AddRange(new List<CustomTypeEditor>()
            {
                new CustomTypeEditor() 
                {
                    // FindResource throws if the key is missing, so the template must be declared
                    // in this control's resources; this line runs after InitializeComponent has
                    // loaded them.
                    EditorTemplate = this.FindResource("ContourIntervalsEditor") as DataTemplate,
                    ElementType = typeof(ContourOptionsViewModel),
                    PanelType = ItemDisplayPanelType.GridView
                },
                new CustomTypeEditor()
                {
                    // The classes of a classified grid, in the classify tool's interval table.
                    EditorTemplate = this.FindResource("ClassifiedContourOptionsEditor") as DataTemplate,
                    ElementType = typeof(ClassifiedOptionsVm),
                    PanelType = ItemDisplayPanelType.TabPanel
                },
            });

            this.DataContextChanged += this.Contours_DataContextChanged;
        }

        /// <summary>
        /// Event handler for data context changed
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Depndent property changed arguments</param>
        private void Contours_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old view model and its sub-objects stop refreshing this control. Any other data
            // context, including null, leaves the grid as it was.
            ContoursViewModel oldVm = e.OldValue as ContoursViewModel;
            if (oldVm != null)
            {
                oldVm.PropertyChanged -= this.vm_PropertyChanged;
                oldVm.ContourMoreOption.PropertyChanged -= this.vm_PropertyChanged;
                oldVm.ContourMoreOption.ContourRegionArea.PropertyChanged -= this.ContourRegionArea_PropertyChanged;
            }

            ContoursViewModel vm = this.DataContext as ContoursViewModel;

            if (vm != null)
            {
                this._propertyGrid.SelectedObject = vm;
                // Removing the handler before adding it keeps one handler per object, even when
                // the same view model is assigned again, so a single change does not refresh the
                // grid several times.
                vm.PropertyChanged -= this.vm_PropertyChanged;
                vm.PropertyChanged += this.vm_PropertyChanged;

                // Property changes raised by the more-options object go to the same handler, so
                // they are matched against the same list of names.
                vm.ContourMoreOption.PropertyChanged -= this.vm_PropertyChanged;
                vm.ContourMoreOption.PropertyChanged += this.vm_PropertyChanged;
                vm.ContourMoreOption.ContourRegionArea.PropertyChanged -= this.ContourRegionArea_PropertyChanged;
                vm.ContourMoreOption.ContourRegionArea.PropertyChanged += this.ContourRegionArea_PropertyChanged;
            }
        }

        /// <summary>
        /// Invalidate the contour propertygrid on changing the modes of contour region details selects rectangle or entire raster 
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event parameters</param>
        private void ContourRegionArea_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected region mode matters here, because the filter shows or
            // hides region details based on that index.
            if (e.PropertyName == "SelectedIndex")
            {
                // Resetting the interval grid's rows before the redraw makes it show the current
                // interval items; the returned grid is not needed here.
                this.FindDataGrid(this._propertyGrid);
                this.Dispatcher.Invoke(
                    () =>
                    {
                        this._propertyGrid.Invalidate();
                    }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Refreshes the property grid when a relevant view model property changes
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event parameters</param>
        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // These names match the view-model flags that the custom filter reads, so a change
                // to any of them re-runs filtering through Invalidate.
                if (e.PropertyName == "InValidate" || e.PropertyName == "IsClassifiedGrid" || e.PropertyName == "ContourType" || e.PropertyName == "BreakIntoSubRegion")
                {
                    this.FindDataGrid(this._propertyGrid);
                    this.Dispatcher.Invoke(
                        () =>
                        {
                            this._propertyGrid.Invalidate();
                        }, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
            }
        }

        /// <summary>
        /// The find data grid.
        /// </summary>
        /// <param name="parent">
        /// The element whose visual children are searched.
        /// </param>
        /// <returns>
        /// FindDataGrid instance
        /// </returns>
        private DataGrid FindDataGrid(DependencyObject parent)
        {
            DataGrid dataGrid = null;
            ContoursViewModel vm = this.DataContext as ContoursViewModel;
            if (vm == null)
            {
                return null;
            }

            // Walks the visual tree depth first, one child at a time.
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null)
                {
                    if (child is DataGrid)
                    {
                        dataGrid = child as DataGrid;

                        // A grid that has a valid current cell keeps its rows, so that cell keeps
                        // its place; otherwise the grid is rebuilt from the interval items.
                        if (!dataGrid.CurrentCell.IsValid)
                        {
                            // Setting null first forces a rebuild even when the same collection
                            // instance is assigned again, because assigning an identical value to
                            // a dependency property raises no change.
                            dataGrid.ItemsSource = null;
                            dataGrid.ItemsSource = vm.ContourMoreOption.IntervalItems;
                        }

                        return dataGrid;
                    }

                    // The recursive call resets any grid found deeper down; its return value is
                    // not used, so the search carries on with the next sibling.
                    this.FindDataGrid(child);
                }
            }

            return null;
        }

        /// <summary>
        /// Before a click reaches the child controls, this refreshes the region details from the
        /// selected raster when passive selection handling is enabled and this control's window is
        /// not the active one. The base call always runs, so the click is still delivered.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                if (MiProAddInBase.PassiveSelectionEventHandlingEnabled && !(MiMapBasicUtility.IsUserControlActive(this.WindowId)))
                {
                    var contoursVm = this.DataContext as ContoursViewModel;
                    if (contoursVm != null)
                    {
                        if (contoursVm.SelectedRaster == null)
                        {
                            return;
                        }

                        // Value 1 fills rectangle region details from the raster's coordinate
                        // string, value 2 fills map-extent details from its file name and
                        // coordinate string, and any other value fills nothing.
                        if (contoursVm.ContourMoreOption.ContourRegionArea.SelectedValue.Value == 1)
                        {
                            if (contoursVm.SelectedRaster != null)
                            {
                                contoursVm.ContourMoreOption.ContourRegionDetails.FillRectangleRegionDetails(0, contoursVm.SelectedRaster.RasterCoordinateString);
                            }
                        }

                        if (contoursVm.ContourMoreOption.ContourRegionArea.SelectedValue.Value == 2)
                        {
                            if (contoursVm.SelectedRaster != null)
                            {
                                contoursVm.ContourMoreOption.ContourRegionDetails.FillMapExtentDetails((contoursVm.SelectedRaster.FileName), contoursVm.SelectedRaster.RasterCoordinateString);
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
