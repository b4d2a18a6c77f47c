/*
 * The lower and upper cut-off of a band pass, in the units of its cut-off type (values, or a
 * percentage for the standard deviation and min-max types), between Min and Max. ValueConverter
 * turns a value from the units of one break type into another's, over the histogram the cut-off is
 * given (its owner's), by default over the last one HistogramPointsManager computed.
 */
using System;
using System.Collections.Generic;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class BandpassCutOff : BaseVm
    {
        private double _lowerValue;
        private double _upperValue;
        private double _min;
        private double _max;

        public BandpassCutOff()
            : this(() => HistogramPointsManager.HistogramBinPoints)
        {
        }

        /// <summary>A cut-off whose values convert over the bins that the function gives.</summary>
        public BandpassCutOff(Func<List<HistogramBinPoint>> histogram)
        {
            ValueConverter = (value, from, to) => HistogramPointsManager.ConvertValue(value, from, to, histogram());
        }

        public BreakType BandPassCutOffType { get; set; }

        public double Min
        {
            get { return _min; }
            set
            {
                _min = value;
                NotifyPropertyChanged();
            }
        }

        public double Max
        {
            get { return _max; }
            set
            {
                _max = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>Converts a value from the units of the first break type into the second's.</summary>
        public Func<double, BreakType, BreakType, double> ValueConverter { get; private set; }

        public double LowerValue
        {
            get { return _lowerValue; }
            set
            {
                _lowerValue = value;
                NotifyPropertyChanged();
            }
        }

        public double UpperValue
        {
            get { return _upperValue; }
            set
            {
                _upperValue = value;
                NotifyPropertyChanged();
            }
        }
    }
}
