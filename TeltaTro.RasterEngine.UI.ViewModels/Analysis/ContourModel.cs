/*
 * The interval settings of the contour and polygonise tools, kept between openings of their
 * interval setup: the data range (IntervalMinValue to IntervalMaxValue), the number of intervals
 * (IntervalValue) and their Spacing, the contour method, and what the contour interval setup
 * stores (interval type, major intervals, styles, colours from the source grid).
 */
using System;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ContourModel
    {
        public ContourModel()
        {
            IntervalValue = 10;
            MajorIntervalAfterStore = 5;
            IntervalStyleStore = new ContourUIStyle();
            MajorIntervalStyleStore = new ContourUIStyle();
        }

        public ContourMethods CurrentContourMethod { get; set; }

        public double IntervalMinValue { get; set; }

        public double IntervalMaxValue { get; set; }

        public uint IntervalValue { get; set; }

        public double Spacing { get; set; }

        /// <summary>The IntervalType chosen in the setup, as the index of its choice.</summary>
        public int IntervalTypeSelectedIndex { get; set; }

        public KeyValueSelectorVm<string, byte> IntervalTypeStore { get; set; }

        public bool CreateMajorIntervalStore { get; set; }

        /// <summary>Every how many intervals a major interval comes.</summary>
        public int MajorIntervalAfterStore { get; set; }

        public ContourUIStyle IntervalStyleStore { get; set; }

        public ContourUIStyle MajorIntervalStyleStore { get; set; }

        public bool UseClrFromSrcGridStore { get; set; }

        /// <summary>
        /// Sets the data range to the values of the field's first band in the raster's file, read
        /// through the engine, and the spacing to what lays IntervalValue intervals over it.
        /// </summary>
        public void ReadDataRange(string path, int fieldIndex)
        {
            var dataset = RasterDatasetFactory.Open(path, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly });
            try
            {
                var statistics = dataset.GetStatistics(fieldIndex, 0, 0, RasterStatisticsMode.Approximate, false, uint.MaxValue, null);
                IntervalMinValue = statistics.Minimum;
                IntervalMaxValue = statistics.Maximum;
            }
            finally
            {
                dataset.Close(null);
            }

            Spacing = (IntervalMaxValue - IntervalMinValue) / Math.Max(1u, IntervalValue);
        }
    }
}
