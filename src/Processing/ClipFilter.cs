/*
 * Chooses which rows of the clip tool's property grid are visible, based on the clip view model's
 * current state. Each row starts visible and passes through the base filter, then the first
 * matching rule below sets its visibility and returns. The rectangle row shows for the rectangle
 * and map-extent region types, and the polygon row for the region type. Field-band rows follow
 * their selectors' IsVisible, and the secondary-grid rows show only when the region type at index
 * 3 is selected.
 */
using System.Runtime.Remoting.Messaging;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    public class ClipFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            if (selectedObject is ClipViewModel)
            {
                var selectedFilterObject = selectedObject as ClipViewModel;
                if (item.PropertyId.Equals("ID_ClipRectangleRegion"))
                {
                    if (selectedFilterObject.ClipRegionTypesVm.SelectedValue.Key == "Clip_Rect" || selectedFilterObject.ClipRegionTypesVm.SelectedValue.Key == "Clip_MapExtent")
                    {
                        args.IsHidden = false;
                        return;
                    }
                    args.IsHidden = true;
                    return;
                }
                if (item.PropertyId.Equals("ID_ClipPolygonRegion"))
                {
                    args.IsHidden = (selectedFilterObject.ClipRegionTypesVm.SelectedValue.Key != "Clip_Regn");
                    return;
                }
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    args.IsHidden = !selectedFilterObject.SinglefieldBandSelector.IsVisible;
                    return;
                }
                if (item.PropertyId.Equals("ID_Clip_FieldBandSelectSecondaryGrid"))
                {
                    // This row shows only when both conditions hold: index 3 is selected and its
                    // selector is visible; otherwise it is hidden.
                    args.IsHidden = (selectedFilterObject.ClipRegionTypesVm.SelectedIndex != 3 || !selectedFilterObject.SinglefieldBandSelectorSecondaryGrid.IsVisible);
                    return;
                }
                if (item.PropertyId.Equals("ID_Clip_SecondaryGrid"))
                {
                    args.IsHidden = !(selectedFilterObject.ClipRegionTypesVm.SelectedIndex == 3);
                }
            }
        }

    }
}
