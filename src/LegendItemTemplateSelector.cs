using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Represents an item container template selector for the content mapper scale \ legend item
    /// </summary>
    public class LegendItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Returns the template based on the object in the scale \ legend item.
        /// </summary>
        /// <param name="item">The item for which to get a template.</param>
        /// <param name="container">The container for which to get a template.</param>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            var element = container as FrameworkElement;
            if (element == null)
            {
                return base.SelectTemplate(item, container);
            }

            return FindDataTemplate(item, element);
        }

        /// <summary>
        /// Tries to match the item with the available data templates.
        /// </summary>
        /// <param name="item">The item for which to get a template.</param>
        /// <param name="element">The container for which to get a template</param>
        /// <returns>The matched data template(s)</returns>
        protected virtual DataTemplate FindDataTemplate(object item, FrameworkElement element)
        {
            if (item == null)
            {
                return null;
            }

            // First try to look for the data that is in the resource
            object resource = element.TryFindResource(item);

            // If the resource is null, then we need to look for the resource key
            if (resource == null)
            {
                var key = new ComponentResourceKey(typeof(PropertyGrid), item);
                resource = element.TryFindResource(key);
            }

            return resource as DataTemplate;
        }
    }
}
