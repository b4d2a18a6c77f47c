/*
 * The histogram of the colour tool's colour table (ColorTableViewModel): the band's histogram, read
 * through HistogramPointsManager, and its statistics; the band-pass cut-offs, in the units of the
 * break cut-off type; the breaks of a user-defined transform (UserDefinedBreakIntervals), which
 * span the cut-offs; and the colour of a histogram bin. A bin's colour comes from its break under a
 * user-defined transform, else from the colour table at the bin's place between the cut-offs of an
 * applied band pass or the histogram's ends (linear), its percentile (equalised) or the logarithm
 * of its place (logarithmic); with transparent limits a bin beyond the applied cut-offs is
 * transparent. The chart is drawn across HistogramWidth pixels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class SimpleHistogramVM : BaseVm
    {
        public const int BinCount = 256;
        private List<ColorPointValue> _colorPointValues;
        private uint _maxCount;
        private int _statsMeanX;
        private int _statsStddevNegTwoX;
        private int _statsStddevNegOneX;
        private int _statsStddevPosOneX;
        private int _statsStddevPosTwoX;
        private bool _isColorPickerOpen;

        public SimpleHistogramVM(ColorTableViewModel colorTableViewModel)
        {
            ColorTableViewModel = colorTableViewModel;
            UserDefinedBreakIntervals = new ObservableCollection<BreakTableDisplayFields>();
            AssignColor = true;
        }

        /// <summary>Raised when the histogram's range changes, so that the views' validation rules follow it.</summary>
        public event Action<SimpleHistogramVM> EnableDisableValidators;

        public ColorTableViewModel ColorTableViewModel { get; private set; }

        public ObservableCollection<BreakTableDisplayFields> UserDefinedBreakIntervals { get; private set; }

        public RasterStatistics Stats { get; private set; }

        public ColorLookup ColorLookupTable
        {
            get { return ColorTableViewModel.ColorLookupTable; }
            set { ColorTableViewModel.ColorLookupTable = value; }
        }

        public Visibility UserDefinedVisibility
        {
            get { return IsUserDefined ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility IntervalInputVisibility
        {
            get { return UserDefinedVisibility; }
        }

        public bool CanBandPassApplied
        {
            get { return ColorTableViewModel.IsBandPassApplied; }
        }

        public BreakType BandPassBreakType
        {
            get { return CutOffType == BreakType.Value ? BreakType.Values : CutOffType; }
        }

        public double HistogramMin
        {
            get { return CutOffType == BreakType.Value && HasBins ? Bins[0].Bottomvalue : 0; }
        }

        public double HistogramMax
        {
            get { return CutOffType == BreakType.Value && HasBins ? Bins.Last().TopValue : 100; }
        }

        public double? BandpassCutOffLowerLimit
        {
            get { return HasBins ? ColorTableViewModel.BandpassCutOffLowerLimit : (double?)null; }
            set
            {
                if (value.HasValue)
                {
                    ColorTableViewModel.BandpassCutOffLowerLimit = value.Value;
                }
            }
        }

        public double? BandpassCutOffUpperLimit
        {
            get { return HasBins ? ColorTableViewModel.BandpassCutOffUpperLimit : (double?)null; }
            set
            {
                if (value.HasValue)
                {
                    ColorTableViewModel.BandpassCutOffUpperLimit = value.Value;
                }
            }
        }

        /// <summary>The largest count of a bin.</summary>
        public uint DefaultMaxCount
        {
            get { return HasBins ? (uint)Bins.Max(b => b.DCount) : 0; }
        }

        /// <summary>The top of the chart's count axis.</summary>
        public uint MaxCount
        {
            get { return _maxCount; }
            set
            {
                _maxCount = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The values under the pointer.</summary>
        public List<ColorPointValue> ColorPointValues
        {
            get { return _colorPointValues; }
            set
            {
                _colorPointValues = value;
                NotifyPropertyChanged();
            }
        }

        public double HistogramWidth { get; set; }

        public double HistogramHeight { get; set; }

        /// <summary>True while the user drags a break: the counts are computed when the drag ends.</summary>
        public bool IsContinuousChange { get; set; }

        /// <summary>Whether new breaks take their colours from the colour table; false while a cut-off is dragged.</summary>
        public bool AssignColor { get; set; }

        /// <summary>The break whose colour the colour picker edits.</summary>
        public BreakTableDisplayFields ColorPickerBreak { get; private set; }

        /// <summary>Whether the colour picker of ColorPickerBreak is open.</summary>
        public bool IsColorPickerOpen
        {
            get { return _isColorPickerOpen; }
            set
            {
                _isColorPickerOpen = value;
                NotifyPropertyChanged();
            }
        }

        public int StatsMeanX
        {
            get { return _statsMeanX; }
            set
            {
                _statsMeanX = value;
                NotifyPropertyChanged();
            }
        }

        public int StatsStddevNegTwoX
        {
            get { return _statsStddevNegTwoX; }
            set
            {
                _statsStddevNegTwoX = value;
                NotifyPropertyChanged();
            }
        }

        public int StatsStddevNegOneX
        {
            get { return _statsStddevNegOneX; }
            set
            {
                _statsStddevNegOneX = value;
                NotifyPropertyChanged();
            }
        }

        public int StatsStddevPosOneX
        {
            get { return _statsStddevPosOneX; }
            set
            {
                _statsStddevPosOneX = value;
                NotifyPropertyChanged();
            }
        }

        public int StatsStddevPosTwoX
        {
            get { return _statsStddevPosTwoX; }
            set
            {
                _statsStddevPosTwoX = value;
                NotifyPropertyChanged();
            }
        }

        private static List<HistogramBinPoint> Bins
        {
            get { return HistogramPointsManager.HistogramBinPoints; }
        }

        private static bool HasBins
        {
            get { return Bins != null && Bins.Count > 0; }
        }

        private BreakType CutOffType
        {
            get { return (BreakType)ColorTableViewModel.UserDefinedBreakCutOffType.SelectedValue.Value; }
        }

        private bool IsUserDefined
        {
            get { return ColorTableViewModel.DataTransformVm.SelectedValue.Value == (int)DataTransform.UserDefined; }
        }

        /// <summary>
        /// Draws the histogram again: reads the band's histogram and statistics anew (recompute),
        /// counts the cells of the breaks (refreshBreaks), sets the cut-offs to the whole range
        /// (resetLimits).
        /// </summary>
        public void DrawHistogram(bool recompute, bool refreshBreaks, bool resetLimits)
        {
            if (recompute)
            {
                var file = ColorTableViewModel.RasterFile;
                var field = (int)ColorTableViewModel.GridFieldBandInfo.SelectedFieldIndex;
                var band = (int)ColorTableViewModel.GridFieldBandInfo.SelectedBandIndex;
                HistogramPointsManager.Compute(file, field, band, BinCount);
                var dataset = RasterDatasetFactory.Open(file, new RasterOpenArgs { AccessMode = RasterAccessMode.ReadOnly });
                Stats = dataset.GetStatistics(field, band, 0, RasterStatisticsMode.Approximate, false, uint.MaxValue, null);
                dataset.Close(null);
                MaxCount = DefaultMaxCount;
            }

            if (resetLimits)
            {
                ResetLimits();
            }

            if (refreshBreaks)
            {
                RefreshHistogram();
            }

            Invalidate();
            var handler = EnableDisableValidators;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>Places the statistics' marks on the chart's pixels.</summary>
        public void Invalidate()
        {
            HistogramPointsManager.ChartWidth = HistogramWidth;
            if (Stats != null)
            {
                Func<double, int> x = value => (int)HistogramPointsManager.GetXCoordinate(value, BreakType.Value);
                StatsMeanX = x(Stats.Mean);
                StatsStddevNegTwoX = x(Stats.Mean - (2 * Stats.StandardDeviation));
                StatsStddevNegOneX = x(Stats.Mean - Stats.StandardDeviation);
                StatsStddevPosOneX = x(Stats.Mean + Stats.StandardDeviation);
                StatsStddevPosTwoX = x(Stats.Mean + (2 * Stats.StandardDeviation));
            }

            NotifyPropertyChanged("BandpassCutOffLowerLimit");
            NotifyPropertyChanged("BandpassCutOffUpperLimit");
        }

        /// <summary>Counts the cells of every break again.</summary>
        public void RefreshHistogram()
        {
            foreach (var item in UserDefinedBreakIntervals)
            {
                CalculateCountAndPercent(item);
            }

            Invalidate();
        }

        /// <summary>Applies the cut-offs as a band pass (the zoom button), or stops applying them.</summary>
        public void ApplyClipLimits(bool apply)
        {
            ColorTableViewModel.IsBandPassApplied = apply;
        }

        /// <summary>Sets the cut-offs to the whole range, stops the band pass and spreads the breaks over the range.</summary>
        public void ResetLimits()
        {
            ColorTableViewModel.BandpassCutOffLowerLimit = HistogramMin;
            ColorTableViewModel.BandpassCutOffUpperLimit = HistogramMax;
            ColorTableViewModel.IsBandPassApplied = false;
            if (UserDefinedBreakIntervals.Count > 0)
            {
                SetEqualBreaks(UserDefinedBreakIntervals.Count);
            }
        }

        /// <summary>Fits the breaks between the cut-offs once the user has moved them.</summary>
        public void OnUserDefinedClipLimitsChanged()
        {
            if (UserDefinedBreakIntervals.Count == 0)
            {
                return;
            }

            var lower = ColorTableViewModel.BandpassCutOffLowerLimit;
            var upper = ColorTableViewModel.BandpassCutOffUpperLimit;
            var values = new List<double> { lower };
            values.AddRange(UserDefinedBreakIntervals.Select(b => b.IntervalValue).Where(v => v > lower && v < upper));
            values.Add(upper);
            SetBreakDisplayFields(values, AssignColor);
        }

        /// <summary>Spreads the given number of breaks evenly between the cut-offs.</summary>
        public void SetEqualBreaks(int count)
        {
            var lower = ColorTableViewModel.BandpassCutOffLowerLimit;
            var upper = ColorTableViewModel.BandpassCutOffUpperLimit;
            SetBreakDisplayFields(Enumerable.Range(0, count + 1).Select(i => lower + ((upper - lower) * i / count)).ToList(), true);
        }

        /// <summary>
        /// Makes the breaks from their limits (the first lower limit, then each upper limit), in the
        /// units of the break cut-off type. With assignColors the breaks take their colours from the
        /// colour table, else each keeps the colour of the break that stood at its place.
        /// </summary>
        public void SetBreakDisplayFields(List<double> values, bool assignColors)
        {
            var oldColors = UserDefinedBreakIntervals.Select(b => b.Color).ToList();
            UserDefinedBreakIntervals.Clear();
            var type = CutOffType;
            for (var i = 1; i < values.Count; i++)
            {
                var item = new BreakTableDisplayFields
                {
                    MinIntervalValue = values[i - 1],
                    IntervalValue = values[i],
                    Value = HistogramPointsManager.ConvertValue(values[i], type, BreakType.Value),
                    Percentage = HistogramPointsManager.ConvertValue(values[i], type, BreakType.Percentage),
                    Percentile = HistogramPointsManager.ConvertValue(values[i], type, BreakType.Percentile),
                    Color = assignColors || i > oldColors.Count ? ColorAt(values.Count > 2 ? (i - 1) / (double)(values.Count - 2) : 0) : oldColors[i - 1]
                };
                CalculateCountAndPercent(item);
                EnableBreakTableChangeEvents(item);
                UserDefinedBreakIntervals.Add(item);
            }
        }

        /// <summary>Adds a break at the value (a data value), splitting the break that holds it.</summary>
        public void AddValueToBreakTable(double value)
        {
            var limit = HistogramPointsManager.ConvertValue(value, BreakType.Value, CutOffType);
            var values = new List<double> { ColorTableViewModel.BandpassCutOffLowerLimit };
            values.AddRange(UserDefinedBreakIntervals.Select(b => b.IntervalValue));
            if (UserDefinedBreakIntervals.Count == 0)
            {
                values.Add(ColorTableViewModel.BandpassCutOffUpperLimit);
            }

            if (!values.Contains(limit))
            {
                values.Add(limit);
            }

            values.Sort();
            SetBreakDisplayFields(values, AssignColor);
        }

        /// <summary>Counts the cells between the break's limits, a share of each bin that they cut.</summary>
        public void CalculateCountAndPercent(BreakTableDisplayFields item)
        {
            if (item == null || !HasBins)
            {
                return;
            }

            var lower = HistogramPointsManager.ConvertValue(item.MinIntervalValue, CutOffType, BreakType.Value);
            var upper = HistogramPointsManager.ConvertValue(item.IntervalValue, CutOffType, BreakType.Value);
            double count = 0;
            foreach (var bin in Bins)
            {
                var width = bin.TopValue - bin.Bottomvalue;
                var overlap = Math.Min(upper, bin.TopValue) - Math.Max(lower, bin.Bottomvalue);
                if (width <= 0)
                {
                    count += bin.Value >= lower && bin.Value <= upper ? bin.DCount : 0;
                }
                else if (overlap > 0)
                {
                    count += bin.DCount * overlap / width;
                }
            }

            var total = Bins.Last().CumDCount;
            var rounded = (ulong)Math.Round(count, MidpointRounding.AwayFromZero);
            item.SetCountAndPercent(rounded, total > 0 ? rounded / total * 100 : 0);
        }

        public void EnableBreakTableChangeEvents(BreakTableDisplayFields item)
        {
            item.PropertyChanged -= BreakChanged;
            item.PropertyChanged += BreakChanged;
        }

        public void DisableBreakTableChangeEvents(BreakTableDisplayFields item)
        {
            item.PropertyChanged -= BreakChanged;
        }

        /// <summary>The bin that holds the value, given in the units of the break cut-off type.</summary>
        public HistogramBinPoint GetBinPoint(double value)
        {
            switch (CutOffType)
            {
                case BreakType.Percentage:
                    return HistogramPointsManager.GetBinPointForPercentage(value);
                case BreakType.Percentile:
                    return HistogramPointsManager.GetBinPointForPercentile(value);
                default:
                    return HistogramPointsManager.GetBinPointForValue(value);
            }
        }

        public string GetColorForBinPoint(HistogramBinPoint bin)
        {
            var bandPass = ColorTableViewModel.IsBandPassApplied;
            var lower = bandPass ? HistogramPointsManager.ConvertValue(ColorTableViewModel.BandpassCutOffLowerLimit, CutOffType, BreakType.Value) : Bins[0].Bottomvalue;
            var upper = bandPass ? HistogramPointsManager.ConvertValue(ColorTableViewModel.BandpassCutOffUpperLimit, CutOffType, BreakType.Value) : Bins.Last().TopValue;
            if (bandPass && ColorTableViewModel.IsLimitTransparent && (bin.Value < lower || bin.Value > upper))
            {
                return "#00000000";
            }

            if (IsUserDefined)
            {
                var item = UserDefinedBreakIntervals.FirstOrDefault(b => bin.Value <= b.Value) ?? UserDefinedBreakIntervals.LastOrDefault();
                return item == null ? ColorAt(0) : item.Color;
            }

            var linear = upper > lower ? Math.Max(0, Math.Min(1, (bin.Value - lower) / (upper - lower))) : 0;
            switch ((DataTransform)ColorTableViewModel.DataTransformVm.SelectedValue.Value)
            {
                case DataTransform.HistogramEqualization:
                    return ColorAt(bin.Percentile / 100);
                case DataTransform.Logarithmic:
                    return ColorAt(Math.Log10(1 + (9 * linear)));
                default:
                    return ColorAt(linear);
            }
        }

        /// <summary>Opens the colour picker for the break whose colour the user is to pick.</summary>
        public void ShowColorPicker(object breakItem)
        {
            ColorPickerBreak = breakItem as BreakTableDisplayFields;
            NotifyPropertyChanged("ColorPickerBreak");
            IsColorPickerOpen = ColorPickerBreak != null;
        }

        private string ColorAt(double fraction)
        {
            var colors = ColorLookupTable.Colors;
            return string.Format("#{0:X8}", colors[(int)Math.Round(fraction * (colors.Length - 1))]);
        }

        private void BreakChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsContinuousChange && (e.PropertyName == "MinIntervalValue" || e.PropertyName == "IntervalValue"))
            {
                CalculateCountAndPercent((BreakTableDisplayFields)sender);
            }
        }
    }
}
