/*
 * Edits a contour layer's interval settings in a property grid shown as a tab. The constructor
 * keeps the parent ContoursViewModel. Loaded copies its ContourModel values into the
 * ContourIntervalsVM taken from DataContext and selects that view model in the grid, and change
 * handlers refresh the grid so row visibility follows the current flags. OK writes the edited
 * values back and asks the parent to rebuild intervals only when a value that shapes them changed.
 * OK and Cancel both close the tab and show the host's footer again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public partial class ContourIntervalSetup : UserControl
    {
        /// <summary>
        /// Source and destination of every setting, supplied once by the constructor.
        /// </summary>
        private readonly ViewModels.Analysis.ContoursViewModel _parentVM;
        /// <summary>
        /// The DataContext view model captured in Loaded. OK reads the edited values from it, so OK
        /// relies on Loaded having run first.
        /// </summary>
        private TeltaTro.RasterEngine.UI.ViewModels.ContourIntervalsVM _contourIntervalVM;
        public bool EachIntervalDiff { set; get; }

        public ContourIntervalSetup(TeltaTro.RasterEngine.UI.ViewModels.Analysis.ContoursViewModel parentVM)
        {
            _parentVM = parentVM;
            InitializeComponent();
        }
        private void ContourIntervalSetup_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var contourIntervalVM = this.DataContext as TeltaTro.RasterEngine.UI.ViewModels.ContourIntervalsVM;
            _contourIntervalVM = contourIntervalVM;
            contourIntervalVM.IntervalMethod = null;

            // Handlers are attached before the values are copied in, so change notifications
            // raised by the assignments below already refresh the grid.
            contourIntervalVM.IntervalMethod.PropertyChanged += IntervalMethod_PropertyChanged;
            contourIntervalVM.PropertyChanged += ContourIntervals_PropertyChanged;
            // The interval count comes from the parent's IntervalList, but OK compares it against
            // ContourModel.IntervalValue.
            contourIntervalVM.Interval = (uint)_parentVM.IntervalList.IntervalCount;
            contourIntervalVM.Spacing = _parentVM.ContourModel.Spacing;
            contourIntervalVM.InputDataRangeMinimum.FieldValue = _parentVM.ContourModel.IntervalMinValue;
            contourIntervalVM.InputDataRangeMaximum.FieldValue = _parentVM.ContourModel.IntervalMaxValue;
            contourIntervalVM.MajorintervalAfter = _parentVM.ContourModel.MajorIntervalAfterStore;
            contourIntervalVM.CreateMajorInterval = _parentVM.ContourModel.CreateMajorIntervalStore;
            contourIntervalVM.UseColorFromSrcGrid = _parentVM.ContourModel.UseClrFromSrcGridStore;
            contourIntervalVM.IntervalMethod.SelectedIndex = _parentVM.ContourModel.IntervalTypeSelectedIndex;
            // The styles are assigned as Clone results rather than the stored instances, and OK
            // stores them back the same way.
            contourIntervalVM.MajorIntervalStyle = (ContourUIStyle)_parentVM.ContourModel.MajorIntervalStyleStore.Clone();
            contourIntervalVM.IntervalStyle = (ContourUIStyle)_parentVM.ContourModel.IntervalStyleStore.Clone();
            contourIntervalVM.ContourType = _parentVM.ContourType;
            // Rows whose value is a ContourUIStyle are drawn with the ContourIntervalStyle
            // template, which presents the PropertyValue itself. The editor is registered before
            // the object is selected.
            this.propertyGrid.Editors.Add(new CustomTypeEditor { EditorTemplate = this.FindResource("ContourIntervalStyle") as System.Windows.DataTemplate, ElementType = typeof(TeltaTro.RasterEngine.UI.ViewModels.ContourUIStyle), PanelType = ItemDisplayPanelType.Default });

            this.propertyGrid.SelectedObject = contourIntervalVM;
        }

        private void ContourIntervals_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to these two flags redraw the grid, because both feed the row-hiding
            // rules in ContourIntervalSetupCustomFilter.
            if (e.PropertyName.Equals("CreateMajorInterval"))
            {
                this.propertyGrid.Invalidate();
            }
            else if (e.PropertyName.Equals("UseColorFromSrcGrid"))
            {
                this.propertyGrid.Invalidate();
            }
        }

        /// <summary>
        /// Any change on the interval method object redraws the grid, because its SelectedValue
        /// decides whether the interval and spacing rows are shown.
        /// </summary>
        private void IntervalMethod_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.propertyGrid.Invalidate();
        }

        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing expects the grid's parent chain to lead to a RasterContainer three levels
            // up. Any other tree shape makes the cast throw before anything is saved.
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(e.Source as DependencyObject);
            parentPropertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)(parentPropertyGrid.Parent as FrameworkElement).Parent).Parent).FooterVisibility = Visibility.Visible;
            // Set when a value that shapes the intervals changes: range minimum, range maximum,
            // interval, spacing or interval method. For example, changing only the major interval
            // step saves it but does not trigger a rebuild.
            bool recalcContours = false;

            if (_parentVM.ContourModel.IntervalMinValue != _contourIntervalVM.InputDataRangeMinimum.FieldValue)
            {
                _parentVM.ContourModel.IntervalMinValue = _contourIntervalVM.InputDataRangeMinimum.FieldValue;
                recalcContours = true;
            }

            if (_parentVM.ContourModel.IntervalMaxValue != _contourIntervalVM.InputDataRangeMaximum.FieldValue)
            {
                _parentVM.ContourModel.IntervalMaxValue = _contourIntervalVM.InputDataRangeMaximum.FieldValue;
                recalcContours = true;
            }

            if (_parentVM.ContourModel.IntervalValue != _contourIntervalVM.Interval)
            {
                _parentVM.ContourModel.IntervalValue = _contourIntervalVM.Interval;
                recalcContours = true;
            }

            if (_parentVM.ContourModel.Spacing != _contourIntervalVM.Spacing)
            {
                _parentVM.ContourModel.Spacing = _contourIntervalVM.Spacing;
                recalcContours = true;
            }

            if (_parentVM.ContourModel.IntervalTypeSelectedIndex != _contourIntervalVM.IntervalMethod.SelectedIndex)
            {
                _parentVM.ContourModel.IntervalTypeSelectedIndex = _contourIntervalVM.IntervalMethod.SelectedIndex;
                recalcContours = true;
            }

            // These values are stored on every OK and never trigger a rebuild on their own.
            _parentVM.ContourModel.IntervalTypeStore = _contourIntervalVM.IntervalMethod;
            _parentVM.ContourModel.CreateMajorIntervalStore = _contourIntervalVM.CreateMajorInterval;
            _parentVM.ContourModel.MajorIntervalAfterStore = _contourIntervalVM.MajorintervalAfter;
            _parentVM.ContourModel.MajorIntervalStyleStore = (ContourUIStyle)_contourIntervalVM.MajorIntervalStyle.Clone();
            _parentVM.ContourModel.IntervalStyleStore = (ContourUIStyle)_contourIntervalVM.IntervalStyle.Clone();
            _parentVM.ContourModel.UseClrFromSrcGridStore = _contourIntervalVM.UseColorFromSrcGrid;

            if (recalcContours)
            {
                _parentVM.ResetIntervalsFromGivenCount();
            }
        }

        private void Cancel_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Walks up from the control itself and closes the tab the same way as OK, but writes
            // nothing to ContourModel; the edits stay only in the panel's view model.
            var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            parentPropertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)(parentPropertyGrid.Parent as FrameworkElement).Parent).Parent).FooterVisibility = Visibility.Visible;
        }
    }
}
