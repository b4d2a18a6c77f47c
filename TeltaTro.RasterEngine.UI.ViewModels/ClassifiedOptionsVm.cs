/*
 * The intervals of a classification that the user edits (ClassifiedOptions' table): a copy of the
 * intervals of ClassificationData, made when it is set. DeleteRowCommand deletes the given lines
 * and gives each one's range to its neighbour (the line before it, or the next one for the
 * first), so the intervals still cover the range; it keeps at least one line. IntervalSetupVm (the
 * Intervals tab) starts from the data's range and its intervals' limits and number; a change the
 * user makes there replaces the intervals with those it creates.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ClassifiedOptionsVm : BaseVm
    {
        private ClassificationData _classificationData;
        private ObservableCollection<IntervalLine> _intervalLineList = new ObservableCollection<IntervalLine>();
        private bool _isSettingUp;

        public ClassifiedOptionsVm()
        {
            DeleteRowCommand = new RelayCommand(p => DeleteRows(p as IList), p => IntervalLineList.Count > 1);
            IntervalSetupVm = new ClassifiedIntervalsVm();
            IntervalSetupVm.PropertyChanged += (sender, e) =>
            {
                if (_isSettingUp || !(e.PropertyName == "InputClassIntervalsMinimum" || e.PropertyName == "InputClassIntervalsMaximum"
                    || e.PropertyName == "InputClassIntervalsMethod" || e.PropertyName == "InputClassIntervalsValue"))
                {
                    return;
                }

                var lines = IntervalSetupVm.CreateIntervalLines();
                if (lines.Count > 0)
                {
                    IntervalLineList = new ObservableCollection<IntervalLine>(lines);
                }
            };
        }

        public ClassificationData ClassificationData
        {
            get { return _classificationData; }
            set
            {
                _classificationData = value;
                IntervalLineList = new ObservableCollection<IntervalLine>(value == null ? Enumerable.Empty<IntervalLine>() : value.IntervalLines.Select(l => new IntervalLine
                {
                    LowerLimit = l.LowerLimit,
                    UpperLimit = l.UpperLimit,
                    NewValue = l.NewValue,
                    NewClassName = l.NewClassName
                }));
                SetUpIntervals(value);
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<IntervalLine> IntervalLineList
        {
            get { return _intervalLineList; }
            private set
            {
                _intervalLineList = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand DeleteRowCommand { get; private set; }

        public ClassifiedIntervalsVm IntervalSetupVm { get; private set; }

        private void DeleteRows(IList lines)
        {
            if (lines == null)
            {
                return;
            }

            foreach (var line in lines.OfType<IntervalLine>().ToList())
            {
                var index = IntervalLineList.IndexOf(line);
                if (index < 0 || IntervalLineList.Count == 1)
                {
                    continue;
                }

                if (index > 0)
                {
                    IntervalLineList[index - 1].UpperLimit = line.UpperLimit;
                }
                else
                {
                    IntervalLineList[1].LowerLimit = line.LowerLimit;
                }

                IntervalLineList.RemoveAt(index);
            }

            NotifyPropertyChanged("IntervalLineList");
        }

        private void SetUpIntervals(ClassificationData data)
        {
            _isSettingUp = true;
            IntervalSetupVm.InputDataRangeMinimum = data == null ? 0 : data.InputIntervalMin;
            IntervalSetupVm.InputDataRangeMaximum = data == null ? 0 : data.InputIntervalMax;
            IntervalSetupVm.SetInputClassIntervalsMinMax(
                IntervalLineList.Count == 0 ? IntervalSetupVm.InputDataRangeMinimum : IntervalLineList.Min(l => l.LowerLimit),
                IntervalLineList.Count == 0 ? IntervalSetupVm.InputDataRangeMaximum : IntervalLineList.Max(l => l.UpperLimit));
            IntervalSetupVm.InputClassIntervalsValue = IntervalLineList.Count;
            IntervalSetupVm.InputClassIntervalsMethod.SelectedIndex = (int)SelectedMethodType.TotalNumberOfIntervals;
            _isSettingUp = false;
        }
    }
}
