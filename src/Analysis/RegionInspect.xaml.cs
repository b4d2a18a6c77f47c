/*
 * Hosts the region-inspection property grid with a categorized sort and an expandable-list editor
 * for RegionInspectOptionsVM. When a RegionInspectViewModel becomes the data context, its
 * "InValidate" notification is wired to redraw the grid on the UI thread. A left click while the
 * user control for WindowId is inactive makes the view model set its polygon file from its
 * VectorFiles, and any error is swallowed.
 */
using System;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    /// <summary>
    /// Interaction logic for RegionInspect.xaml
    /// </summary>
    public partial class RegionInspect : PropertyGridContainer
    {
        public RegionInspect()
        {
            InitializeComponent();
            _propertyGrid.Editors.Add(new CustomTypeEditor() { EditorTemplate = this.FindResource("RegionInspectionOptionsTemplate") as System.Windows.DataTemplate, ElementType = typeof(RegionInspectOptionsVM), PanelType = ItemDisplayPanelType.ExpandableList });
            _propertyGrid.SortType = TeltaTro.RasterEngine.UI.Controls.PropertyGrid.PropertySort.Categorized;
            this.DataContextChanged += (sender, e) =>
            {
                var vm = DataContext as RegionInspectViewModel;
                if (vm != null)
                {
                    // Each inspection gives new statistics: read the grid again.
                    vm.PropertyChanged += (o, args) =>
                    {
                        if (args.PropertyName == "InValidate")
                        {
                            // Invoke blocks the raising thread until the grid has redrawn on the
                            // UI thread.
                            Dispatcher.Invoke(() => { _propertyGrid.Invalidate(); }, System.Windows.Threading.DispatcherPriority.Normal);
                        }
                    };
                }
            };
        }

        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The polygon file is set only when the user control identified by WindowId is not
                // the active one.
                if (!MiMapBasicUtility.IsUserControlActive(WindowId))
                {
                    var viewModel = DataContext as RegionInspectViewModel;

                    if (viewModel != null)
                    {
                        viewModel.SetPolygonFile(viewModel.VectorFiles);
                    }
                }
            }
            catch (Exception)
            {
                //suppress
            }
        }
    }
}
