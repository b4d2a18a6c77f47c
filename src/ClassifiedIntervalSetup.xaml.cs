/*
 * Edits classification intervals in a property grid bound to a ClassifiedIntervalsVm. On Loaded it
 * seeds that model from ParentViewModel: the data range comes from ClassificationData, and the
 * interval limits come from the existing interval lines, or 0 and 0 when there are none. The
 * method index comes from SelectedMethod, and the model then becomes the grid's selected object.
 * ParentViewModel and SelectedMethod must therefore be set before the control loads. A filter
 * hides the null-class values property while UseNullForUndefined is set. OK and Cancel both close
 * the grid's first tab and show the footer of the enclosing RasterContainer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for ClassifiedIntervalSetup.xaml
    /// </summary>
    public partial class ClassifiedIntervalSetup : UserControl
    {
        /// <summary>
        /// Cast to int and used as the method list's SelectedIndex, so the enum's order must match
        /// the order of that list.
        /// </summary>
        public SelectedMethodType SelectedMethod { get; set; }
        public string SelectedValue { get; set; }

        public bool TotalNumberOfIntervals { get; set; }
        public bool EachIntervalDiff { get; set; }

        private ClassifiedOptionsVm _parentViewModel;
        public ClassifiedOptionsVm ParentViewModel
        {
            get { return _parentViewModel; }
            set { _parentViewModel = value; }
        }

        public ClassifiedIntervalSetup()
        {
            InitializeComponent();
            // The filter is installed here so that it is already in place when Loaded assigns
            // SelectedObject.
            propertyGrid.CustomFilter = new ClassifiedIntervalSetupFilter();
        }

        private void ClassifiedIntervalSetup_OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ClassifiedIntervalsVm;
            if (vm == null)
            {
                return;
            }
            if (_parentViewModel == null || _parentViewModel.IntervalLineList == null)
            {
                return;
            }

            if (_parentViewModel.IntervalLineList.Count > 0)
            {
                // The interval limits span the lines: for lines [0,10] and [10,25] the interval
                // min and max become 0 and 25.
                var minLowerLimit = _parentViewModel.IntervalLineList.Min(v => v.LowerLimit);
                var maxUpperLimit = _parentViewModel.IntervalLineList.Max(v => v.UpperLimit);
                if (_parentViewModel.ClassificationData != null)
                {
                    vm.InputDataRangeMaximum = _parentViewModel.ClassificationData.InputIntervalMax;
                    vm.InputDataRangeMinimum = _parentViewModel.ClassificationData.InputIntervalMin;
                    vm.SetInputClassIntervalsMinMax(minLowerLimit, maxUpperLimit);
                    // The count comes from ClassificationData.IntervalLines, not from the
                    // IntervalLineList used for the limits.
                    vm.InputClassIntervalsValue = _parentViewModel.ClassificationData.IntervalLines.Count;
                    vm.PropertyChanged += Vm_PropertyChanged;
                }
                // The method index is set even when ClassificationData is null, and in that case
                // no range or change subscription is set up.
                vm.InputClassIntervalsMethod.SelectedIndex = (int)SelectedMethod;
            }
            else
            {
                // With no interval lines, the interval limits and the interval count all start at
                // 0.
                int minVal = 0; int maxVal = 0;
                if (_parentViewModel.ClassificationData != null)
                {
                    vm.InputDataRangeMaximum = _parentViewModel.ClassificationData.InputIntervalMax;
                    vm.InputDataRangeMinimum = _parentViewModel.ClassificationData.InputIntervalMin;
                    vm.SetInputClassIntervalsMinMax(minVal, maxVal);
                    vm.InputClassIntervalsValue = 0;
                    vm.PropertyChanged += Vm_PropertyChanged;
                }
                vm.InputClassIntervalsMethod.SelectedIndex = (int)SelectedMethod;  
            }
            // This is assigned only after all values are seeded. The early returns above leave the
            // grid without a selected object.
            propertyGrid.SelectedObject = vm;
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // UseNullForUndefined is the only property the filter reads, so a change to it
            // invalidates the grid and redraws it with the new visibility.
            if (e.PropertyName.Equals("UseNullForUndefined"))
            {
                propertyGrid.Invalidate();
            }
        }

        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            // OK locates the grid from the click source and Cancel from this control; both then
            // remove tab 0. The cast chain requires the grid's third ancestor to be a
            // RasterContainer, or it throws.
            var propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree((DependencyObject)e.Source);
            propertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            var propertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            propertyGrid.RemoveTab(0);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)propertyGrid.Parent).Parent).Parent).FooterVisibility = Visibility.Visible;
        }
    }

    internal class ClassifiedIntervalSetupFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // IsHidden is reset before the base filter runs, so a previous result cannot leak into
            // this item. For the null-class values property, the decision below overrides the
            // base: it is hidden when UseNullForUndefined is true and shown otherwise, including
            // when the selected object is not a ClassifiedIntervalsVm.
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);

            if (item.PropertyId.Equals("ID_ClassifiedDefineNullClassValues"))
            {
                var vm = selectedObject as ClassifiedIntervalsVm;
                if (vm != null && vm.UseNullForUndefined)
                {
                    args.IsHidden = true;
                    return;
                }
                args.IsHidden = false;
            }
        }
    }
}
