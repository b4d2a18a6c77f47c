/*
 * An interval of a classification: the values from LowerLimit to UpperLimit become the class
 * NewValue named NewClassName.
 */
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Models
{
    /// <summary>
    /// Each setter stores its value and then raises NotifyPropertyChanged, so a table row bound to
    /// the interval shows the change at once. The setters accept any value; they neither compare
    /// the two limits nor check NewValue against them.
    /// </summary>
    public class IntervalLine : BaseIntervalItem
    {
        private decimal _lowerLimit;
        private decimal _upperLimit;
        private decimal _newValue;
        private string _newClassName;

        /// <summary>
        /// As decimal, a limit typed as 0.1 is held exactly, so it compares against other values as
        /// entered, with no binary rounding.
        /// </summary>
        public decimal LowerLimit
        {
            get { return _lowerLimit; }
            set
            {
                _lowerLimit = value;
                NotifyPropertyChanged();
            }
        }

        public decimal UpperLimit
        {
            get { return _upperLimit; }
            set
            {
                _upperLimit = value;
                NotifyPropertyChanged();
            }
        }

        public decimal NewValue
        {
            get { return _newValue; }
            set
            {
                _newValue = value;
                NotifyPropertyChanged();
            }
        }

        public string NewClassName
        {
            get { return _newClassName; }
            set
            {
                _newClassName = value;
                NotifyPropertyChanged();
            }
        }
    }
}
