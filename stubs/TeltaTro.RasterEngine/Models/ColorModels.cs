// Stand-in for the raster engine's colour and histogram models, with the members that the colour
// tools read and set.
namespace TeltaTro.RasterEngine.Models
{
    public enum BreakType
    {
        Value,
        Values,
        Percentage,
        Percentile,
        Standard,
        StandardDeviation,
        MinMax,
        LinearOrBytescaled
    }

    public enum DataTransform
    {
        UserDefined
    }

    public enum DataTransformMethodType
    {
        UserSpecified
    }

    public enum RenderStyleType
    {
        SingleBandGreyScale
    }

    /// <summary>The colour table of a rendered raster.</summary>
    public class ColorLookup
    {
    }

    public class ColorStretchInfo
    {
        public DataTransformMethodType DataTransformType { get; set; }
    }

    /// <summary>One bin of a raster's histogram: its value range, count and shares.</summary>
    public class HistogramBinPoint
    {
        public double Value { get; set; }

        public double Bottomvalue { get; set; }

        public double TopValue { get; set; }

        public double DCount { get; set; }

        public double CumDCount { get; set; }

        public double Percentage { get; set; }

        public double BottomPercentage { get; set; }

        public double TopPercentage { get; set; }

        public double Percentile { get; set; }
    }

    /// <summary>A histogram bin as the colour tool lists it, in display text.</summary>
    public class ColorPointValue
    {
        public ushort Serial { get; set; }

        public string Value { get; set; }

        public string Percentage { get; set; }

        public string Percentile { get; set; }

        public string Count { get; set; }

        /// <summary>The bin's colour, as text that a brush converts ("#AARRGGBB" or a colour name).</summary>
        public string ColorValue { get; set; }
    }
}
