/*
 * The rows of one of the raster calculator's grids (its inputs or its variables). The grids hand
 * the rows to delete as the row interface they edit them by.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CalculatorRowCollection<T> : ObservableCollection<T>
        where T : class, IEditableObject
    {
        public bool Remove(IEditableObject row)
        {
            return base.Remove(row as T);
        }
    }
}
