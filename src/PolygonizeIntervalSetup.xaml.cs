/*
 * Edits polygonize interval settings inside a tab of an enclosing property grid. On load it copies
 * interval count, spacing and the min/max data range from the parent PolygoniseViewModel into the
 * settings view model shown in its grid. OK writes back only the values that differ and
 * recalculates intervals if any did, while Cancel drops the edits. Both buttons remove the tab and
 * show the footer of the RasterContainer that holds the grid again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public partial class PolygonizeIntervalSetup : UserControl
	{
		private readonly PolygoniseViewModel _parentVM;
		private PolygonizeIntervalSettingsVm _intervalSettingsVm;


		public PolygonizeIntervalSetup(PolygoniseViewModel parentVm)
		{
			InitializeComponent();
			_parentVM = parentVm;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			var vm = DataContext as PolygonizeIntervalSettingsVm;
			// Seed the editor from the parent's current values so OK can detect edits by comparing
			// against them.
			vm.Interval = (uint)_parentVM.IntervalList.IntervalCount;
			vm.Spacing = _parentVM.PolygonizeModel.Spacing;
			vm.InputDataRangeMinimum.FieldValue = _parentVM.PolygonizeModel.IntervalMinValue;
			vm.InputDataRangeMaximum.FieldValue = _parentVM.PolygonizeModel.IntervalMaxValue;

			_intervalSettingsVm = vm;
			propertyGrid.SelectedObject = vm;

			vm.InputDataRangeMinimum.FieldValue = _parentVM.PolygonizeModel.IntervalMinValue;
			vm.InputDataRangeMaximum.FieldValue = _parentVM.PolygonizeModel.IntervalMaxValue;

			// A change of interval method refreshes the grid, so rows that depend on the chosen
			// method can be shown or hidden.
			vm.IntervalMethod.PropertyChanged += IntervalMethod_PropertyChanged;
			vm.IntervalMethod.PropertyChanged += IntervalMethod_PropertyChanged;
		}

		private void IntervalMethod_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			propertyGrid.Invalidate();
		}

		private void OK_OnClick(object sender, RoutedEventArgs e)
		{
			var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(e.Source as DependencyObject);
			// Closes the setup by removing tab 0 of the topmost property grid found from the
			// clicked element.
			parentPropertyGrid.RemoveTab(0);

			bool intervalChanged = false;
			// The RasterContainer is reached three Parent steps above the grid; these casts throw
			// if the visual tree is shaped differently.
			var parentRasterCon = (RasterContainer)((FrameworkElement)((FrameworkElement)parentPropertyGrid.Parent).Parent).Parent;
			parentRasterCon.FooterVisibility = Visibility.Visible;

			if (_parentVM.PolygonizeModel.IntervalMinValue != _intervalSettingsVm.InputDataRangeMinimum.FieldValue)
			{
				_parentVM.PolygonizeModel.IntervalMinValue = _intervalSettingsVm.InputDataRangeMinimum.FieldValue;
				intervalChanged = true;
			}
			if (_parentVM.PolygonizeModel.IntervalMaxValue != _intervalSettingsVm.InputDataRangeMaximum.FieldValue)
			{
				_parentVM.PolygonizeModel.IntervalMaxValue = _intervalSettingsVm.InputDataRangeMaximum.FieldValue;
				intervalChanged = true;
			}
			if (_parentVM.PolygonizeModel.IntervalValue != _intervalSettingsVm.Interval)
			{
				_parentVM.PolygonizeModel.IntervalValue = _intervalSettingsVm.Interval;
				intervalChanged = true;
			}
			if (_parentVM.PolygonizeModel.Spacing != _intervalSettingsVm.Spacing)
			{
				_parentVM.PolygonizeModel.Spacing = _intervalSettingsVm.Spacing;
				intervalChanged = true;
			}

			// Recalculation runs when at least one of the four values changed; for example,
			// editing only the spacing still triggers it.
			if (intervalChanged == true)
				_parentVM.CalculateIntervals();
		}

		private void Cancel_OnClick(object sender, RoutedEventArgs e)
		{
			var parentPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
			parentPropertyGrid.RemoveTab(0);
			var parentRasterCon = (RasterContainer)((FrameworkElement)((FrameworkElement)parentPropertyGrid.Parent).Parent).Parent;
			parentRasterCon.FooterVisibility = Visibility.Visible;
		}

	}


}
