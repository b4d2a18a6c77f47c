// A series with no points, selected to stand for "no series".
namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public class NullDataSeries : DataSeries
    {
    }
}
