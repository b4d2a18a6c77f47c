using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class SelectorVmTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var frmwrkElement = container as FrameworkElement;
            var vm = item as SelectorVM<string>;
            if (frmwrkElement != null && vm != null)
            {
                if (vm.IsMultiSelectionMode)
                {
                    return frmwrkElement.FindResource("MultiSelectionModeSelector") as DataTemplate;
                }
                return frmwrkElement.FindResource("SingleSelectionModeSelector") as DataTemplate;
            }
            return null;
        }
    }
}
