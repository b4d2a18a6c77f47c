using System;
using System.Windows;
using System.Windows.Input;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.Preferences.Higis;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    /// <summary>
    /// Interaction logic for LineInspect.xaml
    /// </summary>
    public partial class LineInspect : PropertyGridContainer
    {
        public LineInspect()
        {
            InitializeComponent();
            _propertyGrid.Editors.Add(new CustomTypeEditor() { EditorTemplate = this.FindResource("LineInspectionOptionsTemplate") as DataTemplate, ElementType = typeof(LineInspectOptionsVm), PanelType = ItemDisplayPanelType.ExpandableList });
            this.DataContextChanged += (sender, e) =>
            {
                var vm = DataContext as LineInspectViewModel;
                if (vm != null)
                {
                    // Each inspection gives new statistics: read the grid again.
                    vm.PropertyChanged += (o, args) =>
                    {
                        if (args.PropertyName == "InValidate")
                        {
                            Dispatcher.Invoke(() => { _propertyGrid.Invalidate(); }, System.Windows.Threading.DispatcherPriority.Normal);
                        }
                    };
                }
            };
        }

        /// <summary>
        /// On the mouse left button down, refresh the polygon file of the view model when the user control is not active.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                if (!MiMapBasicUtility.IsUserControlActive(WindowId))
                {
                    var viewModel = DataContext as LineInspectViewModel;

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
