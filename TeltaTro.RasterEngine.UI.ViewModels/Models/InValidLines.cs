/*
 * The rows of gridding's data conditioning: a value that is not valid data (InValidValueLine) and a
 * range of values that are not (InValidRangeLine, from LowerLimit to UpperLimit, an interval row
 * that the interval tables' row validation checks).
 */
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Models
{
    public class InValidValueLine : BaseVm
    {
        private decimal _invalidValue;

        public decimal InvalidValue
        {
            get { return _invalidValue; }
            set
            {
                _invalidValue = value;
                NotifyPropertyChanged();
            }
        }
    }

    public class InValidRangeLine : IntervalLine
    {
    }
}
