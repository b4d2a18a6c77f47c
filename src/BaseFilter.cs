/*
 * Empty default data filter: it leaves every property's args unchanged.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    public class BaseFilter : IDataFilter
    {
        public virtual void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
        }
    }
}
