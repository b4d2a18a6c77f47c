/*
 * Hosts the align-raster property grid. When an AlignRasterViewModel becomes the data context, it
 * installs AlignFilter and selects the view model. It then listens for an "InValidate" property
 * change and refreshes the grid through the dispatcher.
 */
using System.ComponentModel;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public partial class AlignRaster : PropertyGridContainer
	{
		public AlignRaster()
		{
			InitializeComponent();
			this.DataContextChanged += AlignRaster_DataContextChanged;
			
		}
		void  AlignRaster_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unhook the previous view model so it no longer triggers refreshes of this grid.
			AlignRasterViewModel oldVm = e.OldValue as AlignRasterViewModel;
			if (oldVm != null)
				oldVm.PropertyChanged -= vm_PropertyChanged;
			AlignRasterViewModel vm = this.DataContext as AlignRasterViewModel;
			if (vm != null)
			{
				_propertyGrid.CustomFilter = new AlignFilter();
				// Removing before adding keeps a single subscription if the same view model is
				// assigned again.
				vm.PropertyChanged -= vm_PropertyChanged;
				vm.PropertyChanged += vm_PropertyChanged;
				_propertyGrid.SelectedObject = vm;
			}
		}
		void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Invalidate invalid = new Invalidate(this._propertyGrid.Invalidate);
			if (e.PropertyName == "InValidate")
				Dispatcher.BeginInvoke(invalid, System.Windows.Threading.DispatcherPriority.Normal, null);				
		}		
		private delegate void Invalidate();
	}	
}
