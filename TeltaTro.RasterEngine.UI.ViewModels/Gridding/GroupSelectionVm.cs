/*
 * Grouping of gridding's points, one grid per group: the field whose values group them
 * (SelectedColumn, among the tool's grouping fields, "none" first) and the groups of its values
 * (GroupingVm). The group selection view edits a copy (Clone) and hands it back on OK.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;

namespace TeltaTro.RasterEngine.UI.ViewModels.Gridding
{
    public class GroupSelectionVm : BaseVm, ICloneable
    {
        public GroupSelectionVm(GridCreationViewModel gridCreationVm)
            : this(gridCreationVm.GriddingGroupSelection.GriddingOutputFields, new NumericalGroupingVm())
        {
        }

        private GroupSelectionVm(SelectorVM<string> columns, NumericalGroupingVm grouping)
        {
            SelectedColumn = new SelectorVM<string>();
            foreach (var column in columns.ItemSource)
            {
                SelectedColumn.ItemSource.Add(column);
            }

            SelectedColumn.SelectedIndex = columns.SelectedIndex;
            GroupingVm = grouping;
        }

        [PropertyId("ID_Gridding_GroupColumn")]
        public SelectorVM<string> SelectedColumn { get; private set; }

        [PropertyId("ID_Gridding_GroupIntervals")]
        public NumericalGroupingVm GroupingVm { get; private set; }

        public object Clone()
        {
            var grouping = new NumericalGroupingVm();
            foreach (var interval in GroupingVm.Intervals)
            {
                grouping.Intervals.Add(new IntervalLine { LowerLimit = interval.LowerLimit, UpperLimit = interval.UpperLimit });
            }

            return new GroupSelectionVm(SelectedColumn, grouping);
        }
    }

    /// <summary>
    /// The groups of a numeric field's values, each interval of Intervals (LowerLimit to
    /// UpperLimit) one group. AddRowCommand adds an interval after the last; DeleteRowCommand
    /// deletes the given one. SelectionMade while there is a group.
    /// </summary>
    public class NumericalGroupingVm : BaseVm
    {
        public NumericalGroupingVm()
        {
            Intervals = new ObservableCollection<IntervalLine>();
            Intervals.CollectionChanged += (sender, e) => NotifyPropertyChanged("SelectionMade");
            AddRowCommand = new RelayCommand(p =>
            {
                var last = Intervals.LastOrDefault();
                var lower = last == null ? 0 : last.UpperLimit;
                Intervals.Add(new IntervalLine { LowerLimit = lower, UpperLimit = lower + (last == null ? 1 : last.UpperLimit - last.LowerLimit) });
            });
            DeleteRowCommand = new RelayCommand(p => Intervals.Remove(p as IntervalLine));
        }

        public ObservableCollection<IntervalLine> Intervals { get; private set; }

        public ICommand AddRowCommand { get; private set; }

        public ICommand DeleteRowCommand { get; private set; }

        public bool SelectionMade
        {
            get { return Intervals.Count > 0; }
        }
    }
}
