/*
 * A row of the colour tool's breaks table: an interval from MinIntervalValue to IntervalValue, in
 * the units of the break cut-off type (values, percentages or percentiles), with its upper limit
 * also as a value, a percentage and a percentile, the cells it holds (Count, and Percent of all the
 * cells) and its colour (text, "#AARRGGBB"). SetIntervalValue changes the upper limit without
 * telling the listeners.
 */
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class BreakTableDisplayFields : BaseIntervalItem
    {
        private double _minIntervalValue;
        private double _intervalValue;
        private string _color;

        public double MinIntervalValue
        {
            get { return _minIntervalValue; }
            set
            {
                _minIntervalValue = value;
                NotifyPropertyChanged();
            }
        }

        public double IntervalValue
        {
            get { return _intervalValue; }
            set
            {
                _intervalValue = value;
                NotifyPropertyChanged();
            }
        }

        public double Value { get; set; }

        public double Percentage { get; set; }

        public double Percentile { get; set; }

        public ulong Count { get; private set; }

        public double Percent { get; private set; }

        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                NotifyPropertyChanged();
            }
        }

        public void SetIntervalValue(double value)
        {
            _intervalValue = value;
        }

        public void SetCountAndPercent(ulong count, double percent)
        {
            Count = count;
            Percent = percent;
            NotifyPropertyChanged("Count");
            NotifyPropertyChanged("Percent");
        }
    }
}
