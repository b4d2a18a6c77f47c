/*
 * Decides for each property-grid row whether it is hidden, starting from visible every time.
 */
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public class TransformSettingCustomFilter : IDataFilter
	{
		public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
		{
			args.IsHidden = false;
		    var transformsColorVm = selectedObject as TransformColorVm;
            if (transformsColorVm != null)
			{
				// With a user-defined transform all four bandpass rows are hidden and nothing else
				// is checked. Otherwise the cut-off type, limits and transparency rows are shown
				// only while band-pass is applied.
				if (transformsColorVm.RGBDataTransforms.SelectedValue.Value == (int)DataTransform.UserDefined)
				{
					if (item.PropertyId.Equals("ID_RGB_IsBandPassApplied")
						|| item.PropertyId.Equals("ID_RGB_IsLimitTransparent") || item.PropertyId.Equals("ID_RGB_CutOffType")
						|| item.PropertyId.Equals("ID_RGB_BandpassLimits"))
					{ 
						args.IsHidden = true;
					}
					return;
				}
				if (item.PropertyId.Equals("ID_RGB_IsLimitTransparent") || item.PropertyId.Equals("ID_RGB_CutOffType")
					|| item.PropertyId.Equals("ID_RGB_BandpassLimits"))
				{
					if (!transformsColorVm.IsBandPassApplied)
					{
						args.IsHidden = true;
					}
				}
			}
		}
	}
}
