/*
 * The set-up of a classification's intervals (the classify tool's Intervals tab): the range of the
 * input's values (InputDataRangeMinimum, InputDataRangeMaximum, shown read-only), and intervals of
 * equal size from InputClassIntervalsMinimum to InputClassIntervalsMaximum, InputClassIntervalsValue
 * of them or each that large, as InputClassIntervalsMethod (SelectedMethodType) says. Cells outside
 * the intervals get no value (UseNullForUndefined) or NullClassValue. CreateIntervalLines makes the
 * intervals, none while the set-up makes none (an empty range, no number or size).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// The decimal set-up properties notify only on a real change, through Set, while
    /// UseNullForUndefined and NullClassValue notify on every assignment; a listener that rebuilds
    /// intervals can therefore key on the names InputClassIntervalsMinimum,
    /// InputClassIntervalsMaximum, InputClassIntervalsMethod and InputClassIntervalsValue.
    /// </summary>
    public class ClassifiedIntervalsVm : BaseVm
    {
        /// <summary>
        /// Resource key shared by every Category attribute here, so all the properties fall in one
        /// group.
        /// </summary>
        private const string Category = "Category_ClassifiedIntervals";
        private decimal _inputDataRangeMinimum;
        private decimal _inputDataRangeMaximum;
        private decimal _inputClassIntervalsMinimum;
        private decimal _inputClassIntervalsMaximum;
        private decimal _inputClassIntervalsValue;
        /// <summary>
        /// Starts true: by default, cells outside every interval get no value instead of
        /// NullClassValue.
        /// </summary>
        private bool _useNullForUndefined = true;
        private decimal _nullClassValue;

        public ClassifiedIntervalsVm()
        {
            // Items are added in the order of SelectedMethodType, since the choice is compared by
            // index with that enum's values here and in CreateIntervalLines; reordering them would
            // swap the two methods.
            InputClassIntervalsMethod = new SelectorVM<string>();
            InputClassIntervalsMethod.ItemSource.Add(Strings.Classify_Method_NumberOfIntervals);
            InputClassIntervalsMethod.ItemSource.Add(Strings.Classify_Method_IntervalSize);
            InputClassIntervalsMethod.SelectedIndex = (int)SelectedMethodType.TotalNumberOfIntervals;
            // Re-raises a change of the selected index as a change of InputClassIntervalsMethod,
            // so listeners on this view model see a method change without subscribing to the
            // selector.
            InputClassIntervalsMethod.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedIndex")
                {
                    NotifyPropertyChanged("InputClassIntervalsMethod");
                }
            };
        }

        /// <summary>
        /// ReadOnly applies only to the property display; the public setter still lets code fill in
        /// the input's range.
        /// </summary>
        [PropertyId("ID_ClassifiedInputDataRangeMinimum")]
        [Category(Category)]
        [ReadOnly(true)]
        public decimal InputDataRangeMinimum
        {
            get { return _inputDataRangeMinimum; }
            set { Set(ref _inputDataRangeMinimum, value); }
        }

        [PropertyId("ID_ClassifiedInputDataRangeMaximum")]
        [Category(Category)]
        [ReadOnly(true)]
        public decimal InputDataRangeMaximum
        {
            get { return _inputDataRangeMaximum; }
            set { Set(ref _inputDataRangeMaximum, value); }
        }

        [PropertyId("ID_ClassifiedIntervalsMinimum")]
        [Category(Category)]
        public decimal InputClassIntervalsMinimum
        {
            get { return _inputClassIntervalsMinimum; }
            set { Set(ref _inputClassIntervalsMinimum, value); }
        }

        [PropertyId("ID_ClassifiedIntervalsMaximum")]
        [Category(Category)]
        public decimal InputClassIntervalsMaximum
        {
            get { return _inputClassIntervalsMaximum; }
            set { Set(ref _inputClassIntervalsMaximum, value); }
        }

        [PropertyId("ID_ClassifiedIntervalsMethod")]
        [Category(Category)]
        public SelectorVM<string> InputClassIntervalsMethod { get; private set; }

        [PropertyId("ID_ClassifiedIntervalsValue")]
        [Category(Category)]
        public decimal InputClassIntervalsValue
        {
            get { return _inputClassIntervalsValue; }
            set { Set(ref _inputClassIntervalsValue, value); }
        }

        [PropertyId("ID_ClassifiedUseNullForUndefined")]
        [Category(Category)]
        public bool UseNullForUndefined
        {
            get { return _useNullForUndefined; }
            set
            {
                _useNullForUndefined = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ClassifiedDefineNullClassValues")]
        [Category(Category)]
        public decimal NullClassValue
        {
            get { return _nullClassValue; }
            set
            {
                _nullClassValue = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The minimum is set before the maximum and each setter notifies on its own, so a listener
        /// sees, in between, a state with the new minimum and the old maximum.
        /// </summary>
        public void SetInputClassIntervalsMinMax(decimal minimum, decimal maximum)
        {
            InputClassIntervalsMinimum = minimum;
            InputClassIntervalsMaximum = maximum;
        }

        /// <summary>
        /// The intervals of the set-up, numbered from 1 and named by their limits; the last one ends
        /// at the maximum.
        /// </summary>
        public List<IntervalLine> CreateIntervalLines()
        {
            var lines = new List<IntervalLine>();
            var range = InputClassIntervalsMaximum - InputClassIntervalsMinimum;
            // An empty or inverted range, or a non-positive number or size, gives no intervals;
            // for example, minimum 5 and maximum 5 give range 0. The check also keeps range /
            // InputClassIntervalsValue from dividing by zero.
            if (range <= 0 || InputClassIntervalsValue <= 0)
            {
                return lines;
            }

            // By size the count is rounded up, so the whole range is covered: range 10 and size 3
            // give ceil(3.33) = 4. By number the value is truncated, so 4.7 gives 4.
            var count = InputClassIntervalsMethod.SelectedIndex == (int)SelectedMethodType.EachIntervalDiff
                ? (int)Math.Ceiling(range / InputClassIntervalsValue)
                : (int)InputClassIntervalsValue;
            // By number each interval is range / count wide: range 10 and count 4 give 2.5.
            var size = InputClassIntervalsMethod.SelectedIndex == (int)SelectedMethodType.EachIntervalDiff
                ? InputClassIntervalsValue
                : range / count;
            for (var i = 0; i < count; i++)
            {
                var lower = InputClassIntervalsMinimum + (i * size);
                // The last interval is clamped to the maximum: minimum 0, maximum 10 and size 3
                // give 0-3, 3-6, 6-9 and a shorter 9-10. By number this also absorbs any rounding
                // left in range / count.
                var upper = i == count - 1 ? InputClassIntervalsMaximum : lower + size;
                lines.Add(new IntervalLine
                {
                    LowerLimit = lower,
                    UpperLimit = upper,
                    NewValue = i + 1,
                    NewClassName = lower.ToString(CultureInfo.CurrentCulture) + " - " + upper.ToString(CultureInfo.CurrentCulture)
                });
            }

            return lines;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter above notifies
        /// under its own name, and only when the value really changes.
        /// </summary>
        private void Set(ref decimal field, decimal value, [CallerMemberName] string propertyName = "")
        {
            if (field != value)
            {
                field = value;
                NotifyPropertyChanged(propertyName);
            }
        }
    }
}
