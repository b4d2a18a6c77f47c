/*
 * The statistics of the raster values that an inspection read (along a line, inside a region): how
 * many cells have a value and how many are null or outside the raster, and over the values the
 * minimum, maximum, mean, sum, standard deviation and median (without values the sum is 0 and the
 * others NaN).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class InspectionStatistics
    {
        public InspectionStatistics(IEnumerable<RasterCrossSection> samples)
        {
            var all = samples.ToList();
            var values = all.Where(s => s.PointStatus == PointStatus.Valid).Select(s => s.Value).OrderBy(v => v).ToList();
            Count = values.Count;
            NullCount = all.Count - values.Count;
            Minimum = values.Count == 0 ? double.NaN : values[0];
            Maximum = values.Count == 0 ? double.NaN : values[values.Count - 1];
            Sum = values.Sum();
            Mean = values.Count == 0 ? double.NaN : Sum / Count;
            StandardDeviation = Math.Sqrt(values.Sum(v => (v - Mean) * (v - Mean)) / Count);
            Median = values.Count == 0 ? double.NaN : (values[(Count - 1) / 2] + values[Count / 2]) / 2;
        }

        [PropertyId("ID_Inspect_Count")]
        public int Count { get; private set; }

        [PropertyId("ID_Inspect_NullCount")]
        public int NullCount { get; private set; }

        [PropertyId("ID_Inspect_Minimum")]
        public double Minimum { get; private set; }

        [PropertyId("ID_Inspect_Maximum")]
        public double Maximum { get; private set; }

        [PropertyId("ID_Inspect_Mean")]
        public double Mean { get; private set; }

        [PropertyId("ID_Inspect_Sum")]
        public double Sum { get; private set; }

        [PropertyId("ID_Inspect_StandardDeviation")]
        public double StandardDeviation { get; private set; }

        [PropertyId("ID_Inspect_Median")]
        public double Median { get; private set; }
    }
}
