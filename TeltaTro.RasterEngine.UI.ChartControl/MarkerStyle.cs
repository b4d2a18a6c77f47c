// The marker setting that options offer for a series; Off hides the markers.
namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public enum MarkerStyle
    {
        Off,
        Point
    }
}
