/*
 * Shows an advanced output settings view model in a property grid inside a tab of the hosting
 * RasterContainer. The constructor wires a fresh view model as both DataContext and selected
 * object, then hands it the suggested raster info, and OutputSettingAdvPanelFilter hides rows the
 * view model marks invisible. OK and Cancel both only close the tab and make the container footer
 * visible again.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OutputSettingAdvPanel.xaml
    /// </summary>
    public partial class OutputSettingAdvPanel
    {
        public OutputSettingAdvPanel(SuggestedRasterInfo suggestedRasterInfo)
        {
            this.InitializeComponent();
            var viewModel = new OutputSettingAdvViewModel();
            this.propertyGrid.CustomFilter = new OutputSettingAdvPanelFilter();
            this.DataContext = viewModel;
            this.propertyGrid.SelectedObject = viewModel;
            viewModel.SuggestedRaster_Info = suggestedRasterInfo;
        }

        public SuggestedRasterInfo SuggestedRaster_Info { get; set; }
        /// <summary>
        /// Same closing as Cancel, except the host grid is searched from the event source rather
        /// than from this panel.
        /// </summary>
        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(e.Source as DependencyObject);
            parentPropertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)parentPropertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            parentPropertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)parentPropertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
        }
    }

    public class OutputSettingAdvPanelFilter : BaseFilter
    {
        /// <summary>
        /// Looks the row's PropertyId up in the view model's MasterPropertyList; a listed entry
        /// with IsVisible false hides the row, while unlisted ids and null entries keep the
        /// visibility base.Filter left.
        /// </summary>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            if (selectedObject is OutputSettingAdvViewModel)
            {
                var model = selectedObject as OutputSettingAdvViewModel;
                if (model.MasterPropertyList.ContainsKey(item.PropertyId))
                {
                    RasterInfoPropertyItem propertyItem = model.MasterPropertyList[item.PropertyId];
                    if ((propertyItem != null) && (propertyItem.IsVisible == false))
                    {
                        args.IsHidden = true;
                    }
                }
            }
        }
    }
}
