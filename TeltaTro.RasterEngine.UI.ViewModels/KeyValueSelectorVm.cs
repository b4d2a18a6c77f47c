/*
 * A choice among key-value pairs (a text and its value, or a value and its text), which a view
 * shows as a list of keys or values; SelectorVM keeps the selection and its index.
 */
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class KeyValueSelectorVm<TKey, TValue> : SelectorVM<KeyValuePair<TKey, TValue>>
    {
        public void AddValue(KeyValuePair<TKey, TValue> item)
        {
            ItemSource.Add(item);
        }

        /// <summary>Replaces the items; the selected pair stays selected if it is among them.</summary>
        public void SetValue(IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            var selected = SelectedValue;
            ItemSource.Clear();
            foreach (var item in items)
            {
                ItemSource.Add(item);
            }

            if (!ItemSource.Contains(selected))
            {
                SelectedValue = default(KeyValuePair<TKey, TValue>);
            }
        }
    }
}
