/*
 * Decides row visibility in the contour interval property grid from the current
 * ContourIntervalsVM. Each row starts visible, and a few property ids are hidden according to the
 * contour method, interval method, contour type and the major-interval and source-colour flags.
 * Objects of any other type keep every row visible.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class ContourIntervalSetupCustomFilter : IDataFilter
    {
        public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Each property id matches at most one block below, so the early returns only skip the
            // remaining comparisons.
            args.IsHidden = false;

            if (selectedObject is TeltaTro.RasterEngine.UI.ViewModels.ContourIntervalsVM)
            {
                TeltaTro.RasterEngine.UI.ViewModels.ContourIntervalsVM vm = selectedObject as TeltaTro.RasterEngine.UI.ViewModels.ContourIntervalsVM;

                // The interval row is shown only for the DefineCustom method, and only when the
                // interval method is not SpecifyContOnContDifference; every other method hides it.
                if (item.PropertyId.Equals("ID_ContourInterval"))
                {
                    if (vm.CurrentContourModel.CurrentContourMethod == ContourMethods.DefineCustom)
                    {
                        if (vm.IntervalMethod.SelectedValue.Value == (byte)IntervalType.SpecifyContOnContDifference)
                        {
                            args.IsHidden = true;
                            return;
                        }
                    }
                    else
                    {
                        args.IsHidden = true;
                        return;
                    }
                }

                if (item.PropertyId.Equals("ID_ContourSpacing"))
                {
                    // Spacing is hidden only for DefineCustom with SpecifyContOnContSpacing
                    // selected; every other method shows it.
                    if (vm.CurrentContourModel.CurrentContourMethod == ContourMethods.DefineCustom)
                    {
                        if (vm.IntervalMethod.SelectedValue.Value == (byte)IntervalType.SpecifyContOnContSpacing)
                        {
                            args.IsHidden = true;
                            return;
                        }
                    }
                }

                if (item.PropertyId.Equals("ID_ContourShowBorderInRegion"))
                {
                    if (vm.ContourType == ContourType.ContourOnWholeGrid)
                    {
                        args.IsHidden = true;
                    }
                }

                if (item.PropertyId.Equals("ID_ContourIntervalStyle"))
                {
                    // Example: with a method other than DefineCustom and UseColorFromSrcGrid
                    // false, the interval style is shown; turning UseColorFromSrcGrid on hides it.
                    if (vm.CurrentContourModel.CurrentContourMethod == ContourMethods.DefineCustom || vm.UseColorFromSrcGrid)
                    {
                        args.IsHidden = true;
                        return;
                    }
                }

                if (item.PropertyId.Equals("ID_Contour_CreateMajorInterval"))
                {
                    if (vm.CurrentContourModel.CurrentContourMethod == ContourMethods.DefineCustom)
                    {
                        args.IsHidden = true;
                        return;
                    }
                }

                if (item.PropertyId.Equals("ID_ContourMajorIntervalStyle"))
                {
                    // The major style needs all three: a method other than DefineCustom,
                    // CreateMajorInterval on, and UseColorFromSrcGrid off.
                    if ((vm.CurrentContourModel.CurrentContourMethod == ContourMethods.DefineCustom) || !vm.CreateMajorInterval || vm.UseColorFromSrcGrid)
                    {
                        args.IsHidden = true;
                        return;
                    }
                }

                if (item.PropertyId.Equals("ID_Contour_MajorIntervalStep"))
                {
                    // Unlike the major style row, the step row stays visible when colours come
                    // from the source grid.
                    if ((vm.CurrentContourModel.CurrentContourMethod == ContourMethods.DefineCustom) || !vm.CreateMajorInterval)
                    {
                        args.IsHidden = true;
                    }
                }
            }
        }
    }
}
