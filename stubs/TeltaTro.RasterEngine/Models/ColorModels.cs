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

    /// <summary>How a band's values are stretched over its colours.</summary>
    public enum DataTransform
    {
        Linear,
        HistogramEqualization,
        Logarithmic,
        UserDefined
    }

    public enum DataTransformMethodType
    {
        Linear,
        HistogramEqualization,
        Logarithmic,
        UserSpecified
    }

    public enum RenderStyleType
    {
        SingleBandGreyScale,
        SingleBandColor,
        ThreeBandRgb
    }

    /// <summary>The colour table of a rendered raster: its colours from the lowest value to the highest, as ARGB.</summary>
    public class ColorLookup
    {
        public string Name { get; set; }

        public uint[] Colors { get; set; }
    }

    /// <summary>A colour stretch the engine offers: its name and description ("name|description") and its method.</summary>
    public class ColorStretchInfo
    {
        public string Name { get; set; }

        public DataTransformMethodType DataTransformType { get; set; }

        /// <summary>The stretches of the engine, one for each method.</summary>
        public static ColorStretchInfo[] GetColorStretches()
        {
            return new[]
            {
                new ColorStretchInfo { Name = "Linear|Spreads the colours evenly from the lowest value to the highest", DataTransformType = DataTransformMethodType.Linear },
                new ColorStretchInfo { Name = "Equalised|Gives each colour an equal share of the cells", DataTransformType = DataTransformMethodType.HistogramEqualization },
                new ColorStretchInfo { Name = "Logarithmic|Gives the low values more of the colours", DataTransformType = DataTransformMethodType.Logarithmic },
                new ColorStretchInfo { Name = "User defined|Colours the intervals between the user's breaks", DataTransformType = DataTransformMethodType.UserSpecified }
            };
        }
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
