/*
 * A row of the contour interval table: the contour at LineValue and its interval up to
 * RangeValueHigh. The row is valid (IsIntervalLineValid) while its lower limit is below its upper
 * limit; the table's cell edits set the validity of each limit against the neighbouring rows.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class ContourIntervalItem : BaseIntervalItem
    {
        private double _lineValue;
        private double _rangeValueHigh;

        public ContourIntervalItem()
        {
            CheckInterval();
        }

        public ContourIntervalItem(double lineValue, double rangeValueHigh)
        {
            _lineValue = lineValue;
            _rangeValueHigh = rangeValueHigh;
            CheckInterval();
        }

        public double LineValue
        {
            get { return _lineValue; }
            set
            {
                _lineValue = value;
                NotifyPropertyChanged();
                CheckInterval();
            }
        }

        public double RangeValueHigh
        {
            get { return _rangeValueHigh; }
            set
            {
                _rangeValueHigh = value;
                NotifyPropertyChanged();
                CheckInterval();
            }
        }

        private void CheckInterval()
        {
            IsIntervalLineValid = _lineValue < _rangeValueHigh;
        }
    }
}
