/*
 * Property grid filter that, on top of the base filter, ties the visibility of the field/band
 * selection rows of a StatisticsViewModel to the IsVisible flag of its GridFieldBandInfo.
 */
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class StatisticsFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // The item starts visible before the base filter runs, and the base filter may then
            // hide it.
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            if (selectedObject is StatisticsViewModel)
            {
                var vm = selectedObject as StatisticsViewModel;
                // For these two rows, GridFieldBandInfo.IsVisible overrides whatever the base
                // filter decided.
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    args.IsHidden = !vm.GridFieldBandInfo.IsVisible;
                }
            }
        }
    }
}
