/*
 * Hosts a property grid that edits a PolygoniseViewModel and decides which of its rows are shown.
 * When the data context changes, the control detaches from the previous view model and installs a
 * PolygoniseFilter. It then subscribes to the new view model's change notifications and makes it
 * the grid's selected object. An "InValidate" notification queues a call to the grid's Invalidate.
 * The filter reads the view model's current values each time it runs.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using System.Collections.Generic;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
  /// <summary>
  /// Interaction logic for Polygonise.xaml
  /// </summary>
  public partial class Polygonise : PropertyGridContainer
  {
		/// <summary>
		/// Constructor
		/// </summary>
		public Polygonise()
		{
			// InitializeComponent has to run first, because it loads the resources that
			// FindResource looks up and creates _propertyGrid.
			InitializeComponent();
			// Properties typed as ContourOptionsViewModel are edited through the
			// ContourIntervalsEditor template shown in a flyout.
			_propertyGrid.Editors.AddRange(new List<CustomTypeEditor>()
      { 
				new CustomTypeEditor() { EditorTemplate = FindResource("ContourIntervalsEditor") as DataTemplate, ElementType = typeof(ContourOptionsViewModel), PanelType = ItemDisplayPanelType.FlyOut },
      });

			this.DataContextChanged += new DependencyPropertyChangedEventHandler(Polygonise_DataContextChanged);
		}

		void Polygonise_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			PolygoniseViewModel oldVm = e.OldValue as PolygoniseViewModel;
			if (oldVm != null)
				oldVm.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);

			// Any data context that is not a PolygoniseViewModel leaves the grid's current filter
			// and selected object as they were.
			PolygoniseViewModel vm = DataContext as PolygoniseViewModel;
			if (vm != null)
			{
				_propertyGrid.CustomFilter = new PolygoniseFilter();
				// Removing the handler before adding it keeps a single subscription when the same
				// view model is assigned again.
				vm.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
				vm.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);

				_propertyGrid.SelectedObject = vm;
			}
		}

		void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (DataContext is PolygoniseViewModel)
			{
				if (e.PropertyName == "InValidate")
				{
					// BeginInvoke returns at once and runs the invalidation later on the control's
					// own thread, so a notification raised on another thread does not touch the
					// grid directly.
					this.Dispatcher.BeginInvoke(new System.Action(() => { _propertyGrid.Invalidate(); }), System.Windows.Threading.DispatcherPriority.Normal);
				}
			}
		}
  }

  /// <summary>
  /// Filter
  /// </summary> 
  public class PolygoniseFilter : BaseFilter
  {
		/// <summary>
		/// Filter the specific property item.
		/// </summary>
		/// <param name="selectedObject">Selected object.</param>
		/// <param name="item">Property item to filter.</param>
		/// <param name="args">Filter args.</param>
		public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
		{
			// The row is reset to visible before the base filter runs. The branches below override
			// the base decision only for the properties they name.
			args.IsHidden = false;
			base.Filter(selectedObject, item, args);

			if (selectedObject is PolygoniseViewModel)
			{
				PolygoniseViewModel vm = selectedObject as PolygoniseViewModel;

        // This branch matches on PropertyName or PropertyId. These rows follow the visibility of
        // the single field/band selector.
        if ((item.PropertyName.Equals("RecentFieldBandDetails")) || (item.PropertyId.Equals("ID_FieldBandSelect")))
          args.IsHidden = !(vm.SinglefieldBandSelector.IsVisible);

        else if (item.PropertyId.Equals("ID_Polygonize_IntervalList"))
          args.IsHidden = !(vm.PolygonisationMethod.SelectedValue.Value == 99);

        else if (item.PropertyId.Equals("ID_Polygonise_PickColorFromSource") || item.PropertyId.Equals("ID_Polygonise_PickOutlineFromSource"))
        {
          // For example, a method value of 99 shows these rows and the interval list, and a value
          // of 0 shows these rows without the interval list. A value of 1 hides both.
          if ((vm.PolygonisationMethod.SelectedValue.Value == 0) || (vm.PolygonisationMethod.SelectedValue.Value == 99))
            args.IsHidden = false;
          else
            args.IsHidden = true;
        }
			}
		}
	}
}
