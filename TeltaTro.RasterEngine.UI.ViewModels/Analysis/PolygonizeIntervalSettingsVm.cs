/*
 * The polygonise interval setup (PolygonizeIntervalSetup): the data range and the number of
 * intervals (IntervalMethod 0) or their spacing (IntervalMethod 1) that the user edits and OK
 * stores back into the tool's PolygonizeModel.
 */
using System.Collections.Generic;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class PolygonizeIntervalSettingsVm : BaseVm
    {
        /// <summary>
        /// Unsigned, so the number of intervals can't be negative; it starts at 0.
        /// </summary>
        private uint _interval;
        private double _spacing;

        public PolygonizeIntervalSettingsVm()
        {
            IntervalMethod = new KeyValueSelectorVm<string, int>();
            IntervalMethod.AddValue(new KeyValuePair<string, int>(Strings.IntervalMethod_Count, 0));
            // Key 0 means a number of intervals and 1 a spacing;
            // PolygoniseViewModel.CalculateIntervals tests only whether the value is 0, so any
            // other key counts as spacing.
            IntervalMethod.AddValue(new KeyValuePair<string, int>(Strings.IntervalMethod_Spacing, 1));
            // Index 0 makes a count of intervals the starting method.
            IntervalMethod.SelectedIndex = 0;
            // Minimum and maximum are separate objects, each edited on its own.
            InputDataRangeMinimum = new DataRangeValueVm();
            InputDataRangeMaximum = new DataRangeValueVm();
        }

        [PropertyId("ID_IntervalMethod")]
        public KeyValueSelectorVm<string, int> IntervalMethod { get; private set; }

        [PropertyId("ID_DataRange_Minimum")]
        public DataRangeValueVm InputDataRangeMinimum { get; private set; }

        [PropertyId("ID_DataRange_Maximum")]
        public DataRangeValueVm InputDataRangeMaximum { get; private set; }

        [PropertyId("ID_PolygonizeInterval")]
        public uint Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_PolygonizeSpacing")]
        public double Spacing
        {
            get { return _spacing; }
            set
            {
                // Any value is stored as given, zero and negative ones included; nothing here
                // checks it against the data range.
                _spacing = value;
                NotifyPropertyChanged();
            }
        }
    }
}
