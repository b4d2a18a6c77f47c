/*
 * The lower and upper cut-off of a band pass, in the units of its cut-off type (values, or a
 * percentage for the standard deviation and min-max types), between Min and Max. ValueConverter
 * turns a value from the units of one break type into another's; by default it converts over the
 * histogram of HistogramPointsManager.
 */
using System;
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
        {
            ValueConverter = HistogramPointsManager.ConvertValue;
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
