/*
 * Decides which contour properties the property grid hides. After the base filter runs, visibility
 * depends on the object being shown. For contour option view models it follows the contour type,
 * the sub-region flag and the region-area index. For the contours view model it follows whether
 * the grid is classified and whether the field-band selector is visible.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using TeltaTro.RasterEngine.UI.ViewModels;
    using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

    /// <summary>
    /// Filter the properties before shows into Property Grid
    /// </summary>
    public class ContourCustomFilter : BaseFilter
    {
        /// <summary>
        /// Intercepts properties request for filtration and hides them if required.
        /// </summary>
        /// <param name="selectedObject">Reflects Property's parental object</param>
        /// <param name="item">Properties to be filtered.</param>
        /// <param name="args">Custom argument holds status get filtered or not.</param>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Starting as visible means any property not matched below is shown, unless the base
            // filter hides it.
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);

            if (selectedObject is ContourOptionsViewModel)
            {
                ContourOptionsViewModel vm = selectedObject as ContourOptionsViewModel;

                // Minimum-area settings apply only to non-continuous contours, and the row and
                // column counts apply only when breaking into sub-regions.
                if (item.PropertyId.Equals("ID_Contour_UseMinArea") || item.PropertyId.Equals("ID_Contour_MinArea"))
                {
                    if (vm.ContourType == ContourType.Continuous)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_Contour_rows") || item.PropertyId.Equals("ID_Contour_Cols"))
                {
                    if (!vm.BreakIntoSubRegion)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_Contour_RegionDetails") && vm.ContourRegionArea.SelectedIndex == 0)
                {
                    args.IsHidden = true;
                }
            }
            else if (selectedObject is ContoursViewModel)
            {
                ContoursViewModel viewModel = selectedObject as ContoursViewModel;

                // Classified grids hide the method, type, interval and continuous options and show
                // the classified options instead; other grids do the reverse.
                if (item.PropertyId.Equals("ID_ContourMethod") || item.PropertyId.Equals("ID_ContourType") || item.PropertyId.Equals("ID_IntervalList") || item.PropertyId.Equals("ID_ContinuousContourOptions"))
                {
                    if (viewModel.IsClassifiedGrid)
                    {
                        args.IsHidden = true;
                    }
                }
                else if (item.PropertyId.Equals("ID_ClassifiedContourOptions"))
                {
                    if (!viewModel.IsClassifiedGrid)
                    {
                        args.IsHidden = true;
                    }
                }

                // This check runs after the ones above and overwrites IsHidden, so these two items
                // follow only the selector's visibility. One is matched by property name and the
                // other by id.
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    args.IsHidden = !viewModel.SinglefieldBandSelector.IsVisible;
                }
            }
        }
    }
}
