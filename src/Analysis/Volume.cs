/*
 * Hosts a property grid for a VolumeViewModel and hides or shows its rows through VolumeFilter.
 * The control also listens to the view model's VolumeMethods selector as well as to the view model
 * itself. When the data context changes, both handlers are moved from the old view model to the
 * new one. An output-message flyout editor is registered the first time, and the new view model
 * becomes the selected object. A change to SelectedIndex, CreateFileOutput or "InValidate"
 * invalidates the grid synchronously on the dispatcher.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
	/// <summary>
	/// Interaction logic for Volume.xaml
	/// </summary>
	public partial class Volume : PropertyGridContainer
	{
		/// <summary>
		/// Constructor
		/// </summary> 
		public Volume()
		{
			InitializeComponent();

			this.DataContextChanged += new DependencyPropertyChangedEventHandler(Volume_DataContextChanged);
		}

		void Volume_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Both handlers are detached so that a view model that is no longer shown stops
			// refreshing this grid.
			VolumeViewModel oldVm = e.OldValue as VolumeViewModel;
			if (oldVm != null)
			{
				oldVm.PropertyChanged -= vm_PropertyChanged;
				oldVm.VolumeMethods.PropertyChanged -= VolumeMethods_PropertyChanged;
			}
			VolumeViewModel vm = DataContext as VolumeViewModel;
			if (vm != null)
			{
				_propertyGrid.CustomFilter = new VolumeFilter();
				// The Exists check stops the editor list from gaining a duplicate entry each time
				// a new VolumeViewModel is assigned.
				if (!_propertyGrid.Editors.Exists(x => x.ElementType == typeof(OutputMessageGridWindowVM)))
					_propertyGrid.Editors.Add(new CustomTypeEditor() { EditorTemplate = FindResource("OutputMessageGridWindowVMTemplate") as DataTemplate, ElementType = typeof(OutputMessageGridWindowVM), PanelType = ItemDisplayPanelType.FlyOut });
				vm.PropertyChanged -= vm_PropertyChanged;
				vm.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
				// Removing before adding keeps a single subscription on VolumeMethods when the
				// same view model is set again.
				vm.VolumeMethods.PropertyChanged -= VolumeMethods_PropertyChanged;
				vm.VolumeMethods.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(VolumeMethods_PropertyChanged);

				_propertyGrid.SelectedObject = vm;
			}
		}

		void VolumeMethods_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedIndex")
			{
				// Dispatcher.Invoke blocks the notifying caller until the grid has been
				// invalidated on the control's thread.
				this.Dispatcher.Invoke(new System.Action(() => { _propertyGrid.Invalidate(); }), System.Windows.Threading.DispatcherPriority.Normal);
			}
		}

		void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (DataContext is VolumeViewModel)
			{
				// Other property names are ignored, so only these changes, along with the method
				// selection, refresh the grid.
				if ((e.PropertyName == "CreateFileOutput") || (e.PropertyName == "InValidate"))
				{
					this.Dispatcher.Invoke(new System.Action(() => { _propertyGrid.Invalidate(); }), System.Windows.Threading.DispatcherPriority.Normal);
				}
			}
		}
	}

	/// <summary>
	/// Filter
	/// </summary> 
	public class VolumeFilter : BaseFilter
	{
		/// <summary>
		/// Filter the specific property item.
		/// </summary>
		/// <param name="selectedObject">Selected object.</param>
		/// <param name="item">Property item to filter.</param>
		/// <param name="args">Filter args.</param>
		public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
		{
			args.IsHidden = false;
			base.Filter(selectedObject, item, args);

			if (selectedObject is VolumeViewModel)
			{
				VolumeViewModel vm = selectedObject as VolumeViewModel;

				// The output selector row is shown only while CreateFileOutput is true.
				if (item.PropertyId.Equals("Volume_OutputSelector"))
					args.IsHidden = !(vm.CreateFileOutput);

				// For example, SelectedIndex 0 shows the constant value and hides the secondary
				// grid. SelectedIndex 1 does the reverse, and any other index, such as 2, shows
				// both rows.
				if (item.PropertyId.Equals("ID_Volume_ConstantValue"))
					args.IsHidden = vm.VolumeMethods.SelectedIndex == 1;

				if (item.PropertyId.Equals("ID_Volume_SecondaryGrid"))
					args.IsHidden = vm.VolumeMethods.SelectedIndex == 0;

				if (item.PropertyId.Equals("ID_FieldBandSelect"))
					args.IsHidden = !(vm.SinglefieldBandSelector.IsVisible);

				// The secondary band selector needs SelectedIndex to be 1 and its own selector to
				// be visible. If either test fails, the row is hidden.
				if (item.PropertyId.Equals("ID_FieldBandSelectSecondaryGrid"))
					args.IsHidden = ((vm.VolumeMethods.SelectedIndex != 1) || (!(vm.SinglefieldBandSelectorSecondaryGrid.IsVisible)));

				// The ifs are not chained, but each tests a different PropertyId, so at most one
				// of them sets IsHidden for a given row.
				if ((item.PropertyId.Equals("ID_Volume_VerticalUnits")) || (item.PropertyId.Equals("ID_Volume_OutputUnits")))
					args.IsHidden = !(vm.SetVolumeUnits);
			}
		}
	}
}
