/*
 * Hides or shows property grid rows for the merge panel, keyed on each row's PropertyId. For a
 * MergeViewModel the rules follow the region type selection and whether the primary raster is
 * being edited; for a MergeMoreOptions object they follow the multi-resolution output flag and the
 * same edit state. Any other selected object keeps the visibility base.Filter left after the reset
 * to visible.
 */
using System;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Specific Filtering.
    /// </summary>
    class MergeOptionsFilter : BaseFilter
    {
        /// <summary>
        /// Virtual Filter function :- All properties are passed through this function.
        /// </summary>
        /// <param name="selectedObject">Object </param>
        /// <param name="item"> Item</param>
        /// <param name="args">Event args whose IsHidden is set </param>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);

            var options = selectedObject as MergeViewModel;
            if (options != null)
            {
                // The rectangle region row is hidden for region index 0 or while the primary
                // raster is edited. When it stays visible with index 1, the rectangle details are
                // reset each time the filter evaluates this row, so every refilter of the grid
                // resets them again.
                if (item.PropertyId.Equals("ID_Merge_RectangleRegion"))
                {
                    var viewModel = options as MergeViewModel;
                    if (viewModel != null)
                    {
                        args.IsHidden = viewModel.MergeRegionTypesVm.SelectedIndex == 0 || viewModel.EditPrimaryRaster;
                        if (!args.IsHidden && viewModel.MergeRegionTypesVm.SelectedIndex == 1)
                        {
                            viewModel.MergeTypeRectRegion.ResetRectangleDetails();
                            return;
                        }
                    }
                }else if (item.PropertyId.Equals("ID_Merge_DisplayMergeOutput"))
                {
                    var viewModel = options as MergeViewModel;
                    if (viewModel != null)
                    {
                        args.IsHidden = !viewModel.EditPrimaryRaster;
                        return;
                    }
                }
                else if (item.PropertyId.Equals("ID_Merge_RegionType") ||
                         item.PropertyId.Equals("ID_Merge_Operators") ||
                         item.PropertyId.Equals("ID_Merge_OutputSelector"))
                {
                    args.IsHidden = options.EditPrimaryRaster;
                    return;
                }
            }
            else
            {
                var mergeMoreOption = selectedObject as MergeMoreOptions;
                if (mergeMoreOption != null)
                {
                    // The multi-resolution method row needs an MRT output and no primary raster
                    // edit; with IsEditPrimaryRaster set, the offset and MRT toggle rows are
                    // hidden too.
                    if (item.PropertyId.Equals("ID_MultiResolutionMode_Method"))
                    {
                        args.IsHidden = !mergeMoreOption.IsMRTOutput || mergeMoreOption.IsEditPrimaryRaster;
                    }

                    if (item.PropertyId.Equals("ID_Merge_AddOffset")
                        || item.PropertyId.Equals("ID_IsMRTOutPut_Method"))
                    {
                        args.IsHidden = mergeMoreOption.IsEditPrimaryRaster;
                    }
                }
            }
        }
    }
}
