/*
 * Shows only the row that fits the chosen interval method. Method 0 shows the interval row and
 * method 1 the spacing row; any other value hides both, and all other rows stay visible.
 */
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public class PolygonizeIntervalSetupCustomFilter : IDataFilter
	{
		public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
		{
			args.IsHidden = false;

			if (selectedObject is PolygonizeIntervalSettingsVm)
			{
				PolygonizeIntervalSettingsVm settingsVm = selectedObject as PolygonizeIntervalSettingsVm;

				if (item.PropertyId.Equals("ID_PolygonizeInterval"))
					args.IsHidden = settingsVm.IntervalMethod.SelectedValue.Value != 0;

				if (item.PropertyId.Equals("ID_PolygonizeSpacing"))
					args.IsHidden = settingsVm.IntervalMethod.SelectedValue.Value != 1;
			}
		}
	}
}
