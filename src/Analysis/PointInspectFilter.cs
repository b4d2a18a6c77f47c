using System;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    public class PointInspectFilter: BaseFilter
    {
        /// <summary>
        /// Filter the item based on the some condtion
        /// </summary>
        /// <param name="selectedObject">Object on which the filter needs to be applied.</param>
        /// <param name="item">Item in the filter list which is to be vaerified for the condtion.</param>
        /// <param name="args">Argument which can be used for the filter that can be used to hide the item based on codnition.</param>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            PointInspectViewModel pointViewModel = selectedObject as PointInspectViewModel;

            // Hide the output options ui if output is not selected
            if (pointViewModel != null && item.PropertyId.Equals("PointInsp_OutputSelector"))
            {
                args.IsHidden = !pointViewModel.ColumnsListVm.CreateOutputTab;
            }            
        }
    }
}
