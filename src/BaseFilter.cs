namespace TeltaTro.RasterEngine.UI.Controls
{
    public class BaseFilter : IDataFilter
    {
    }
}
