/*
 * Reads the selected object into the property grid's categories and items and runs the grid's
 * CustomFilter on each item; free of WPF types, so the filters can be run wherever the view
 * models load. The PropertyGrid control calls it on every Invalidate().
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public static class PropertyItemReader
    {
        /// <summary>
        /// The categories of the selected object's shown properties, those named in categoryOrder
        /// first and in its order, the others as they first appear; a category that the filter
        /// empties is left out.
        /// </summary>
        public static List<PropertyGridItem> ReadCategories(object selectedObject, IDataFilter filter, IList categoryOrder)
        {
            var categories = new List<PropertyGridItem>();
            if (selectedObject == null)
            {
                return categories;
            }

            foreach (var item in ReadItems(selectedObject, filter, null))
            {
                var category = categories.FirstOrDefault(c => c.PropertyLabel == item.Descriptor.Category);
                if (category == null)
                {
                    category = new PropertyGridItem(selectedObject, item.Descriptor.Category, item.PropertyCategory);
                    categories.Add(category);
                }

                category.Children.Add(item);
            }

            if (categoryOrder == null)
            {
                return categories;
            }

            return categories.OrderBy(c => categoryOrder.Contains(c.PropertyName) ? categoryOrder.IndexOf(c.PropertyName) : int.MaxValue).ToList();
        }

        /// <summary>
        /// The instance's properties that carry a PropertyIdAttribute, each with the filter's
        /// verdict applied: hidden ones are left out, read-only ones marked. A plain value (a value
        /// type or a string) without a setter is read-only too; an object without one is not, as it
        /// is edited through its own members.
        /// </summary>
        private static IEnumerable<PropertyDescriptorGridItem> ReadItems(object instance, IDataFilter filter, PropertyGridItem parentItem)
        {
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(instance))
            {
                var id = descriptor.Attributes[typeof(PropertyIdAttribute)] as PropertyIdAttribute;
                if (id == null)
                {
                    continue;
                }

                var item = new PropertyDescriptorGridItem(instance, descriptor, id.Id, parentItem);
                var readOnly = descriptor.IsReadOnly && (descriptor.PropertyType.IsValueType || descriptor.PropertyType == typeof(string));
                var args = new DataFilterEventArgs { IsReadOnly = readOnly };
                if (filter != null)
                {
                    filter.Filter(instance, item, args);
                }

                if (args.IsHidden)
                {
                    continue;
                }

                item.IsReadOnly = args.IsReadOnly || readOnly;
                var value = item.PropertyValue;
                if (value != null)
                {
                    item.Children.AddRange(ReadItems(value, filter, item));
                }

                yield return item;
            }
        }
    }
}
