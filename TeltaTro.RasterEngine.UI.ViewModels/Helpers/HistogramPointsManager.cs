/*
 * The histogram of a raster's field band, read through the engine from the cells that hold data,
 * in bins of equal value width from the smallest value to the largest. Each bin tells its value
 * range (Bottomvalue to TopValue, Value its middle), its count and the count up to and including
 * it (CumDCount), its place in the value range as a percentage (BottomPercentage to TopPercentage,
 * Percentage its middle) and the share of cells up to and including it (Percentile).
 * The histogram is drawn across ChartWidth pixels, the smallest value at 0: GetXCoordinate gives
 * the pixel of a value, percentage or percentile, GetBinPoint the bin under a pixel. ConvertValue
 * converts between break types over the last histogram computed, or over the bins it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.Models;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public static class HistogramPointsManager
    {
        /// <summary>The bins of the last histogram computed, the lowest values first.</summary>
        public static List<HistogramBinPoint> HistogramBinPoints { get; private set; }

        /// <summary>The width in pixels that the histogram is drawn across.</summary>
        public static double ChartWidth { get; set; }

        private static double Min(List<HistogramBinPoint> bins)
        {
            return bins.Min(b => b.Bottomvalue);
        }

        private static double Max(List<HistogramBinPoint> bins)
        {
            return bins.Max(b => b.TopValue);
        }

        private static bool HasBins(List<HistogramBinPoint> bins)
        {
            return bins != null && bins.Count > 0;
        }

        /// <summary>
        /// Computes the histogram of the field band of the raster in the file, in the given number of
        /// bins (one when all the values are equal, none when no cell holds data), and keeps it as
        /// HistogramBinPoints.
        /// </summary>
        public static List<HistogramBinPoint> Compute(string path, int fieldIndex, int bandIndex, int binCount)
        {
            if (binCount < 1)
            {
                throw new ArgumentOutOfRangeException("binCount", "A histogram has at least one bin.");
            }

            List<double> values;
            var dataset = RasterDatasetFactory.Open(path, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly, CacheMode = RasterCacheMode.SmallMemoryReads });
            try
            {
                values = RasterSampler.CellValues(dataset, fieldIndex, bandIndex);
            }
            finally
            {
                dataset.Close(null);
            }

            HistogramBinPoints = Bin(values, binCount);
            return HistogramBinPoints;
        }

        /// <summary>The bin under the pixel, or null outside the histogram.</summary>
        public static HistogramBinPoint GetBinPoint(double x)
        {
            var bins = HistogramBinPoints;
            if (!HasBins(bins) || ChartWidth <= 0 || x < 0 || x > ChartWidth)
            {
                return null;
            }

            return GetBinPointForValue(Min(bins) + (x / ChartWidth * (Max(bins) - Min(bins))));
        }

        public static HistogramBinPoint GetBinPointForValue(double value)
        {
            return Find(HistogramBinPoints, b => b.Bottomvalue, b => b.TopValue, value);
        }

        public static HistogramBinPoint GetBinPointForPercentage(double percentage)
        {
            return Find(HistogramBinPoints, b => b.BottomPercentage, b => b.TopPercentage, percentage);
        }

        public static HistogramBinPoint GetBinPointForPercentile(double percentile)
        {
            return Find(HistogramBinPoints, b => BottomPercentile(HistogramBinPoints, b), b => b.Percentile, percentile);
        }

        /// <summary>The pixel of a value given in the units of the break type.</summary>
        public static double GetXCoordinate(double value, BreakType breakType)
        {
            var bins = HistogramBinPoints;
            if (!HasBins(bins) || Max(bins) <= Min(bins))
            {
                return 0;
            }

            return (ToValue(bins, value, breakType) - Min(bins)) / (Max(bins) - Min(bins)) * ChartWidth;
        }

        /// <summary>
        /// Converts a value between the units of two break types: percentages and min-max cut-offs
        /// are places in the value range, percentiles shares of the cells; the other types are
        /// values. Without a histogram the value is returned as it is.
        /// </summary>
        public static double ConvertValue(double value, BreakType from, BreakType to)
        {
            return ConvertValue(value, from, to, HistogramBinPoints);
        }

        /// <summary>Converts a value between the units of two break types over the given histogram's bins.</summary>
        public static double ConvertValue(double value, BreakType from, BreakType to, List<HistogramBinPoint> bins)
        {
            return HasBins(bins) ? FromValue(bins, ToValue(bins, value, from), to) : value;
        }

        private static double ToValue(List<HistogramBinPoint> bins, double value, BreakType breakType)
        {
            switch (breakType)
            {
                case BreakType.Percentage:
                case BreakType.MinMax:
                    return Min(bins) + (value / 100 * (Max(bins) - Min(bins)));
                case BreakType.Percentile:
                    var percentile = Math.Max(0, Math.Min(100, value));
                    var bin = Find(bins, b => BottomPercentile(bins, b), b => b.Percentile, percentile);
                    var bottom = BottomPercentile(bins, bin);
                    var share = bin.Percentile > bottom ? (percentile - bottom) / (bin.Percentile - bottom) : 0;
                    return bin.Bottomvalue + (share * (bin.TopValue - bin.Bottomvalue));
                default:
                    return value;
            }
        }

        private static double FromValue(List<HistogramBinPoint> bins, double value, BreakType breakType)
        {
            switch (breakType)
            {
                case BreakType.Percentage:
                case BreakType.MinMax:
                    return Max(bins) > Min(bins) ? (value - Min(bins)) / (Max(bins) - Min(bins)) * 100 : 0;
                case BreakType.Percentile:
                    var inRange = Math.Max(Min(bins), Math.Min(Max(bins), value));
                    var bin = Find(bins, b => b.Bottomvalue, b => b.TopValue, inRange);
                    var bottom = BottomPercentile(bins, bin);
                    var share = bin.TopValue > bin.Bottomvalue ? (inRange - bin.Bottomvalue) / (bin.TopValue - bin.Bottomvalue) : 1;
                    return bottom + (share * (bin.Percentile - bottom));
                default:
                    return value;
            }
        }

        /// <summary>The bin whose range holds the value, its top excluded but for the last bin.</summary>
        private static HistogramBinPoint Find(List<HistogramBinPoint> bins, Func<HistogramBinPoint, double> bottom, Func<HistogramBinPoint, double> top, double value)
        {
            if (!HasBins(bins))
            {
                return null;
            }

            return bins.FirstOrDefault(b => value >= bottom(b) && value < top(b))
                ?? bins.LastOrDefault(b => value == top(b));
        }

        private static double BottomPercentile(List<HistogramBinPoint> bins, HistogramBinPoint bin)
        {
            var total = bins[bins.Count - 1].CumDCount;
            return (bin.CumDCount - bin.DCount) / total * 100;
        }

        private static List<HistogramBinPoint> Bin(IList<double> values, int binCount)
        {
            var bins = new List<HistogramBinPoint>();
            if (values.Count == 0)
            {
                return bins;
            }

            var min = values.Min();
            var max = values.Max();
            if (max == min)
            {
                binCount = 1;
            }

            var width = (max - min) / binCount;
            var counts = new double[binCount];
            foreach (var value in values)
            {
                counts[width > 0 ? Math.Min((int)((value - min) / width), binCount - 1) : 0]++;
            }

            Func<double, double> percentage = v => max > min ? (v - min) / (max - min) * 100 : 0;
            double cumulative = 0;
            for (var i = 0; i < binCount; i++)
            {
                cumulative += counts[i];
                var bottom = min + (i * width);
                var top = i == binCount - 1 ? max : min + ((i + 1) * width);
                bins.Add(new HistogramBinPoint
                {
                    Bottomvalue = bottom,
                    TopValue = top,
                    Value = (bottom + top) / 2,
                    DCount = counts[i],
                    CumDCount = cumulative,
                    BottomPercentage = percentage(bottom),
                    TopPercentage = percentage(top),
                    Percentage = percentage((bottom + top) / 2),
                    Percentile = cumulative / values.Count * 100
                });
            }

            return bins;
        }
    }
}
