/*
 * A choice among the vector tables open in the host (those with map objects), by name. Refresh reads
 * the list again, keeping the chosen table while it stays open, else choosing the first;
 * SelectedObjects are the chosen table's map objects, each as its nodes {x, y}.
 */
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.OM;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class VectorTableSelectorVm : SelectorVM<string>
    {
        public IList<double[][]> SelectedObjects
        {
            get
            {
                var table = MiUtility.Instance.TableList.FirstOrDefault(t => t.Objects != null && t.Name == SelectedValue);
                return table == null ? new List<double[][]>() : table.Objects;
            }
        }

        public void Refresh()
        {
            var selected = SelectedValue;
            ItemSource.Clear();
            foreach (var table in MiUtility.Instance.TableList.Where(t => t.Objects != null))
            {
                ItemSource.Add(table.Name);
            }

            SelectedValue = ItemSource.Contains(selected) ? selected : ItemSource.FirstOrDefault();
        }
    }
}
