// How a series marks its points on the chart.
namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public enum Marker
    {
        Off,
        Point
    }
}
