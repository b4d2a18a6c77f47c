/*
 * Code-behind for the statistics panel, which drives three property grids from a
 * StatisticsViewModel. The constructor registers custom editors and the statistics filter.
 * Whenever the DataContext changes, the grids are pointed at the view model and its histogram
 * data, and the control subscribes to the view model's PropertyChanged. From then on,
 * vm_PropertyChanged refreshes the grid that matches each changed property. The calculate button
 * runs the view model's Cal, first asking for confirmation when the quality mode index is 1.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Interaction logic for Statistics.xaml
    /// </summary>
    public partial class Statistics : PropertyGridContainer
    {
        #region Constructor

        public Statistics()
        {
            this.InitializeComponent();
            // Removing the handler before adding it keeps a single subscription even if this code
            // runs more than once.
            this.DataContextChanged -= Statistics_DataContextChanged;
            this.DataContextChanged += Statistics_DataContextChanged;
            // Each editor maps an element type shown in a grid to a DataTemplate resource, which
            // must already exist when FindResource runs after InitializeComponent.
            propertyGrid.Editors.Add(new CustomTypeEditor
            {
                EditorTemplate = this.FindResource("CalculateStatRequired") as DataTemplate,
                ElementType = typeof(CalculateStatRequired),
                PanelType = ItemDisplayPanelType.Default
            });
            propertyGrid.CustomFilter = new StatisticsFilter();
            histogramPropertyGrid.Editors.Add(new CustomTypeEditor
            {
                EditorTemplate = this.FindResource("StatsHistogramTemplate") as DataTemplate,
                ElementType = typeof(StatsHistogramViewModel),
                PanelType = ItemDisplayPanelType.StandardColumnContent
            });
            histogramPropertyGrid.Editors.Add(new CustomTypeEditor
            {
                EditorTemplate = this.FindResource("StatsLimits") as DataTemplate,
                ElementType = typeof(BandpassCutOff)
            });
            histogramPropertyGrid.Editors.Add(new CustomTypeEditor
            {
                EditorTemplate = this.FindResource("BinCountEditorTemplate") as DataTemplate,
                ElementType = typeof(BinCountViewModel)
            });
        }

        #endregion

        /// <summary>
        ///     Updates the property grids when a view model property changes
        /// </summary>
        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The view model may be absent, so every access below is null-conditional or guarded.
            var vm = DataContext as StatisticsViewModel;
           
            if (e.PropertyName == "PropertyGridData")
            {
                childPropertyGrid.SelectedObject = vm?.PropertyGridData;
            }

            if (e.PropertyName == "HistogramVMData")
            {
                histogramPropertyGrid.SelectedObject = vm?.HistogramVMData;
            }
            if (e.PropertyName == "BinCount" || e.PropertyName == "ApplyLimits")
            {
                histogramPropertyGrid.Invalidate();
            }
            // This check runs on every property change, whatever its name. A selected raster with
            // an empty file name always has its calculate-required flag cleared.
            if (vm?.SelectedRaster != null && string.IsNullOrEmpty(vm.SelectedRaster.FileName))
            {
                vm.CalculateStats.IsCalculateStatRequired = false;
            }
            if (e.PropertyName == "IsMultiFieldBand" || e.PropertyName == "InValidate")
            {
                // Dispatcher.Invoke runs the invalidation synchronously on the UI thread, so it
                // also works when the change is raised from another thread.
                Dispatcher.Invoke(() => { propertyGrid.Invalidate(); }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        ///     Data Context Changed
        /// </summary>
        private void Statistics_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = DataContext as StatisticsViewModel;
            if (vm != null)
            {
                // The histogram load is triggered only when the view model's flag asks for it, and
                // only if a LoadHistogram delegate is set.
                if (vm.LoadHistogramFlag)
                {
                    vm.LoadHistogram?.Invoke();
                }
                propertyGrid.SelectedObject = vm;
                childPropertyGrid.SelectedObject = vm.PropertyGridData;
                histogramPropertyGrid.SelectedObject = vm.HistogramVMData;
                // Remove-then-add keeps one subscription when the same view model becomes the
                // DataContext again.
                vm.PropertyChanged -= vm_PropertyChanged;
                vm.PropertyChanged += vm_PropertyChanged;
                // Marks the statistics tab as selected each time a view model is attached.
                vm.IsStatsTabSelected = true;
            }
            // This call is also made when the DataContext is not a StatisticsViewModel, in which
            // case it does nothing.
            RefreshPropertyGrid();
        }

        /// <summary>
        ///     Refresh page when there is data context change
        /// </summary>
        private void RefreshPropertyGrid()
        {
            StatisticsViewModel vm = DataContext as StatisticsViewModel;

            if (vm != null)
            {
                // A new filter instance replaces the one set in the constructor on every refresh.
                propertyGrid.CustomFilter =  new StatisticsFilter();
                propertyGrid.SelectedObject = vm;


                // Called with null event arguments.
                vm_InputFileSelectionChanged(this, null);

                childPropertyGrid.SelectedObject = vm.PropertyGridData;
                histogramPropertyGrid.SelectedObject = vm.HistogramVMData;

                if (vm.SelectedRaster != null && !string.IsNullOrEmpty(vm.SelectedRaster.FileName))
                {
                    // For example, a file name of "C:\data\dem.tif" gives the header "dem.tif
                    // Stats". Without a file name, the header keeps its previous text.
                    propertyGrid.Header = Path.GetFileName(vm.SelectedRaster.FileName) + " Stats";
                }
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as StatisticsViewModel;

            if (vm != null && !string.IsNullOrEmpty(vm.SelectedFile))
            {
                // In quality mode 1 the user must confirm first; answering No calculates nothing.
                if (vm.QualityMode.SelectedIndex == 1)
                {
                    // Checks whether the selected file is open as a table, which decides below
                    // whether the raster is kept in the input list.
                    var isRasterOpen = MiUtility.Instance.TableList.Any(v => v.ImageFileName == vm.SelectedFile);
                    var exMgr = new ExceptionManager();
                    var res = MessageBox.Show(Strings.ResourceManager.GetString("Statistics_CloseMessage"), Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.YesNo, MessageBoxImage.Information);
                    // Confirmed and not open: calculate, then drop the raster from the combined
                    // input list. Confirmed and open: only calculate.
                    if (!isRasterOpen && res == MessageBoxResult.Yes)
                    {
                        vm.Cal();
                        vm.RasterInputSelector.CombinedRasterList.Remove(vm.SelectedRaster);
                    }
                    else if (res == MessageBoxResult.Yes)
                    {
                        vm.Cal();
                    }
                }
                else
                {
                    // Other quality modes calculate immediately without asking.
                    vm.Cal();
                }
            }
        }
    }
}
