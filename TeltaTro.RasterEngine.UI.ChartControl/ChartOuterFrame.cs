// The sides of a chart's outer frame that carry an axis label.
using System;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    [Flags]
    public enum ChartOuterFrame
    {
        None = 0,
        Left = 1,
        Bottom = 2
    }
}
