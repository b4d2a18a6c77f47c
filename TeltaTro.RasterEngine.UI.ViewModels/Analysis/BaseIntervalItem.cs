/*
 * A row of an interval table (classify intervals, contour intervals) with the validity of its
 * limits, which the table's cell edits set and its row validation rule reads. A new row is valid.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class BaseIntervalItem : BaseVm
    {
        private bool _lowerLimitIsValid = true;
        private bool _upperLimitIsValid = true;
        private bool _isIntervalLineValid = true;

        public bool LowerLimitIsValid
        {
            get { return _lowerLimitIsValid; }
            set
            {
                _lowerLimitIsValid = value;
                NotifyPropertyChanged();
            }
        }

        public bool UpperLimitIsValid
        {
            get { return _upperLimitIsValid; }
            set
            {
                _upperLimitIsValid = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsIntervalLineValid
        {
            get { return _isIntervalLineValid; }
            set
            {
                _isIntervalLineValid = value;
                NotifyPropertyChanged();
            }
        }
    }
}
