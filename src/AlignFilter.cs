/*
 * Decides which property-grid rows are hidden for the align-raster views. Every row starts visible
 * and the base filter runs first. Then a few rows are shown only while a flag on the selected view
 * model or more-options object is set.
 */
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public class AlignFilter : BaseFilter
	{
		public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
		{
			// Start visible, so only the rows hidden by the base filter or matched by an ID below
			// end up hidden.
			args.IsHidden = false;
			base.Filter(selectedObject, item, args);
			
			if (selectedObject is AlignRasterViewModel)
			{
				AlignRasterViewModel vm = selectedObject as AlignRasterViewModel;
				if (item.PropertyId.Equals("ID_FieldBandSelect"))
					args.IsHidden = !vm.SinglefieldBandSelector.IsVisible;

				if (item.PropertyId.Equals("ID_PrimaryRaster_Fields"))
					args.IsHidden = !vm.ShowPrimaryFieldSelector;
			}
			else if (selectedObject is AlignRasterMoreOptions)
			{
				AlignRasterMoreOptions moreOptions = selectedObject as AlignRasterMoreOptions;
				if (item.PropertyId.Equals("ID_Align_CellSizeX") || item.PropertyId.Equals("ID_Align_CellSizeY"))
					args.IsHidden = !moreOptions.OverrideCellSize;

				if (item.PropertyId.Equals("ID_InterpolationNullModes"))
					args.IsHidden = !moreOptions.IsVisible_InterpolationNullModes;
			}
		}
	}
}
