/*
 * Picks the template for a SelectorVM<string>, looked up by resource key: the multi-selection
 * template when IsMultiSelectionMode is set, otherwise the single-selection one. Any other item or
 * container gets null. FindResource throws if the key is missing.
 */
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class SelectorVmTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            var vm = item as SelectorVM<string>;
            if (element != null && vm != null)
            {
                if (vm.IsMultiSelectionMode)
                {
                    return element.FindResource("MultiSelectionModeSelector") as DataTemplate;
                }
                return element.FindResource("SingleSelectionModeSelector") as DataTemplate;
            }
            return null;
        }
    }
}
