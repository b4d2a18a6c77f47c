/*
 * The lower and upper cut-off of a band pass, in the units of its cut-off type (values, or a
 * percentage for the standard deviation and min-max types), between Min and Max.
 */
using TeltaTro.RasterEngine.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class BandpassCutOff : BaseVm
    {
        private double _lowerValue;
        private double _upperValue;

        public BreakType BandPassCutOffType { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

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
