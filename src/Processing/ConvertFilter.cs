/*
 * Sets the visibility of each row in the convert tool's property grid. Each row starts visible and
 * passes through the base filter. Field-band rows then follow the single selector's IsVisible, and
 * the output field type row follows IsConvertFieldTypeOptionVisible.
 */
using System;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    public class ConvertFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            if (selectedObject is ConvertViewModel)
            {
                var selectedFilterObject = selectedObject as ConvertViewModel;
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    args.IsHidden = !selectedFilterObject.SinglefieldBandSelector.IsVisible;
                }
                // The convert control redraws the grid when IsConvertFieldTypeOptionVisible
                // changes, so this rule is applied again.
                if (item.PropertyId.Equals("ID_Convert_OutputFieldType"))
                {
                    args.IsHidden = !selectedFilterObject.IsConvertFieldTypeOptionVisible;
                }
            }
        }
    }
}
