/*
 * Decides which property rows stay visible for a SlopeAspectViewModel. Each row starts visible,
 * and the band rows follow the visibility of the single field-band selector. For any other object
 * nothing is hidden.
 */
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class SlopeAspectFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);

            var vm = selectedObject as SlopeAspectViewModel;
            if (vm != null)
            {
                // Slope unit is hidden for Aspect and Curvature grids; curvature type is hidden
                // for Aspect and Slope grids.
                if (item.PropertyId.Equals("ID_SlopeUnit") || item.PropertyId.Equals("ID_Curvature_Type"))
                {
                    if (vm.SelectedGridType == GridType.Aspect)
                        args.IsHidden = true;
                }

                if (item.PropertyId.Equals("ID_SlopeUnit") && vm.SelectedGridType == GridType.Curvature)
                    args.IsHidden = true;
                if (item.PropertyId.Equals("ID_Curvature_Type") && vm.SelectedGridType == GridType.Slope)
                    args.IsHidden = true;

                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                    args.IsHidden = !vm.SinglefieldBandSelector.IsVisible;
                
            }
        }
    }
}
