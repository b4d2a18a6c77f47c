/*
 * The colour tool for a raster shown through a colour table: the field band shown (GridFieldBandInfo),
 * how its values are stretched over the colours (DataTransformVm, a DataTransform), the band-pass
 * cut-offs in the units of the break cut-off type, and, for a user-defined transform, the breaks
 * (HistogramVm), spread evenly over the cut-offs when the transform is chosen or their number
 * (Intervals) is set. A new cut-off type converts the cut-offs and breaks into its units; a new
 * field band reads its histogram and resets the cut-offs to its whole range. The run takes the
 * colour table and the breaks' colours (BreakColors, in the order of Breaks) besides the grid's.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// Keeps no breaks of its own: it hands itself to SimpleHistogramVM, and Intervals, Breaks,
    /// UserDefBandpassCutOffUpperLimit and the break colours are all read from
    /// HistogramVm.UserDefinedBreakIntervals; the band-pass cut-offs and their units are held here.
    /// </summary>
    public class ColorTableViewModel : ColorVMBase
    {
        /// <summary>
        /// Number of breaks set when the user-defined transform is chosen while there are none.
        /// </summary>
        public const int DefaultIntervals = 5;
        private bool _isBandPassApplied;
        private bool _isLimitTransparent;
        private double _lowerLimit;
        private double _upperLimit;
        /// <summary>
        /// Units the cut-offs and breaks are held in. It starts as BreakType.Value to match the
        /// cut-off selector's first choice, and CutOffTypeChanged converts from it to the new type.
        /// </summary>
        private BreakType _cutOffType = BreakType.Value;

        public ColorTableViewModel(string rasterFile)
            : base(rasterFile, RenderStyleType.SingleBandColor)
        {
            // Default colour table, used until ColorLookupTable is replaced, and passed to the run
            // as the ColorTable setting.
            ColorLookupTable = new ColorLookup { Name = "Grey", Colors = new uint[] { 0xFF000000, 0xFFFFFFFF } };
            MoreOptions = new ColorTableMoreOptions();
            // The selector holds only this raster and selects it, so GridFieldBandInfo lists the
            // fields and bands of this raster alone.
            RasterInputSelector = new RasterFieldBandSelectVm();
            RasterInputSelector.RasterList.Add(new RasterViewModel(rasterFile));
            RasterInputSelector.SelectedRaster = RasterInputSelector.RasterList[0];
            GridFieldBandInfo = new FieldBandInfoListSingleSelectVm { SelectedRasterVm = RasterInputSelector.SelectedRaster };
            DataTransformVm = TransformColorVm.CreateDataTransforms();
            UserDefinedBreakCutOffType = TransformColorVm.CreateCutOffTypes(BreakType.Value);
            HistogramVm = new SimpleHistogramVM(this);
            // The first histogram is drawn only when the raster's information can be read.
            if (RasterInfo.GetRasterInfo(rasterFile) != null)
            {
                HistogramVm.DrawHistogram(true, false, true);
            }

            // Only a field or band change redraws; other property changes of the selector are
            // ignored.
            GridFieldBandInfo.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedFieldIndex" || e.PropertyName == "SelectedBandIndex")
                {
                    HistogramVm.DrawHistogram(true, true, true);
                }
            };
            DataTransformVm.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    DataTransformChanged();
                }
            };
            // The selected value is an int key, cast back to BreakType before the conversion.
            UserDefinedBreakCutOffType.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    CutOffTypeChanged((BreakType)UserDefinedBreakCutOffType.SelectedValue.Value);
                }
            };
        }

        public SimpleHistogramVM HistogramVm { get; private set; }

        public RasterFieldBandSelectVm RasterInputSelector { get; private set; }

        public ColorLookup ColorLookupTable { get; set; }

        [PropertyId("ID_FieldBand")]
        [Category("Category_ColorDisplay")]
        public FieldBandInfoListSingleSelectVm GridFieldBandInfo { get; private set; }

        [PropertyId("ID_ColorToolDataTransform")]
        [Category("Category_ColorDisplay")]
        public KeyValueSelectorVm<string, int> DataTransformVm { get; private set; }

        [PropertyId("ID_ColorToolIntervals")]
        [Category("Category_ColorDisplay")]
        public int Intervals
        {
            // Counts the breaks in HistogramVm, so it reads 0 until breaks are set.
            get { return HistogramVm.UserDefinedBreakIntervals.Count; }
            set
            {
                // Zero or a negative number leaves the breaks as they are, but the notification
                // still runs so the view shows the count again: entering 0 while there are 5
                // breaks shows 5.
                if (value > 0)
                {
                    HistogramVm.SetEqualBreaks(value);
                }

                ChangeIntervalInput();
            }
        }

        [PropertyId("ID_ColorToolBandPass")]
        [Category("Category_ColorDisplay")]
        public bool IsBandPassApplied
        {
            get { return _isBandPassApplied; }
            set
            {
                _isBandPassApplied = value;
                NotifyPropertyChanged();
                // HistogramVm's CanBandPassApplied depends on this flag, so it is told as well.
                HistogramVm.NotifyPropertyChanged("CanBandPassApplied");
            }
        }

        [PropertyId("ID_ColorToolTransparent")]
        [Category("Category_ColorDisplay")]
        public bool IsLimitTransparent
        {
            get { return _isLimitTransparent; }
            set
            {
                _isLimitTransparent = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ColorToolCutOffType")]
        [Category("Category_ColorDisplay")]
        public KeyValueSelectorVm<string, int> UserDefinedBreakCutOffType { get; private set; }

        [PropertyId("ID_ColorToolLowerLimit")]
        [Category("ColorTool_Histogram")]
        public double BandpassCutOffLowerLimit
        {
            get { return _lowerLimit; }
            set
            {
                _lowerLimit = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ColorToolUpperLimit")]
        [Category("ColorTool_Histogram")]
        public double BandpassCutOffUpperLimit
        {
            get { return _upperLimit; }
            set
            {
                _upperLimit = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The upper limits of the breaks.</summary>
        [PropertyId("ID_ColorToolBreaks")]
        [Category("ColorTool_Histogram")]
        public double[] Breaks
        {
            // Builds a new array on each read; writing into it changes no break.
            get { return HistogramVm.UserDefinedBreakIntervals.Select(b => b.IntervalValue).ToArray(); }
        }

        [PropertyId("ID_ColorTableMoreOptions")]
        [Category("Category_ColorDisplay")]
        public ColorTableMoreOptions MoreOptions { get; private set; }

        /// <summary>The upper limit of the last break, or the upper cut-off when there is none.</summary>
        public double UserDefBandpassCutOffUpperLimit
        {
            // Breaks at 10, 20 and 30 give 30; with no breaks it falls back to the upper cut-off.
            get { return HistogramVm.UserDefinedBreakIntervals.Count > 0 ? HistogramVm.UserDefinedBreakIntervals.Last().IntervalValue : BandpassCutOffUpperLimit; }
        }

        /// <summary>Tells the views that the breaks have changed.</summary>
        public void ChangeIntervalInput()
        {
            NotifyPropertyChanged("Intervals");
            NotifyPropertyChanged("Breaks");
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            settings["ColorTable"] = ColorLookupTable;
            // One colour per break, in the same order as Breaks, so the run can pair each colour
            // with its upper limit.
            settings["BreakColors"] = HistogramVm.UserDefinedBreakIntervals.Select(b => b.Color).ToArray();
        }

        private void DataTransformChanged()
        {
            HistogramVm.NotifyPropertyChanged("DataTransformVm");
            // Existing breaks are kept; only a user-defined transform with no breaks gets
            // DefaultIntervals, and setting Intervals spreads them evenly and notifies Intervals
            // and Breaks.
            if (DataTransformVm.SelectedValue.Value == (int)DataTransform.UserDefined && Intervals == 0)
            {
                Intervals = DefaultIntervals;
            }

            // Raises a change under the name InValidate after every transform change.
            NotifyPropertyChanged("InValidate");
        }

        private void CutOffTypeChanged(BreakType type)
        {
            // The list holds the lower cut-off, the breaks and the upper cut-off, in that order,
            // so 3 breaks give a list of 5.
            var limits = new List<double> { BandpassCutOffLowerLimit };
            limits.AddRange(Breaks);
            limits.Add(BandpassCutOffUpperLimit);
            // ToList converts every value before _cutOffType is overwritten; the lambda reads the
            // field, so a lazy sequence would convert from the new type to itself.
            limits = limits.Select(v => HistogramPointsManager.ConvertValue(v, _cutOffType, type)).ToList();
            _cutOffType = type;
            BandpassCutOffLowerLimit = limits[0];
            BandpassCutOffUpperLimit = limits.Last();
            // With breaks, the upper cut-off is dropped and the lower cut-off plus the converted
            // breaks go to HistogramVm, so of 5 values, 4 are passed.
            if (HistogramVm.UserDefinedBreakIntervals.Count > 0)
            {
                limits.RemoveAt(limits.Count - 1);
                HistogramVm.SetBreakDisplayFields(limits, false);
            }

            // Redraws the histogram in the new units, also when there are no breaks.
            HistogramVm.DrawHistogram(false, false, false);
        }
    }
}
