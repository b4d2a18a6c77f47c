/*
 * Decides, for each property grid row, whether it is hidden, using the field count, input-file
 * flag and projection editor flag of the selected RasterInformationVM. With any other selected
 * object all three take their defaults, so multiple-field and projection rows are hidden.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using TeltaTro.RasterEngine.UI.ViewModels;

    /// <summary>
    /// Process property grid filter for items that need to be hided.
    /// </summary>
    public class RasterInfoCustomFilter : IDataFilter
    {
        public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Rows are visible by default; each rule below affects only its own property IDs.
            args.IsHidden = false;
            var fieldCount = 0;
            var hideInputFileField = false;
            RasterInformationVM rasterInfoVm = selectedObject as RasterInformationVM;
            var showCoordsysEditor = false;
            if (rasterInfoVm != null)
            {
                fieldCount = rasterInfoVm.FieldCount;
                hideInputFileField = rasterInfoVm.HideInputFileField;
                if (rasterInfoVm.CurrentProjection != null)
                {
                    showCoordsysEditor = rasterInfoVm.CurrentProjection.ShowCoordsysEditor;
                }
            }
            // Single and multiple field rows exclude each other, e.g. a field count of 3 hides
            // ID_SingleField and keeps ID_MultipleField.
            if (item.PropertyId.Equals("ID_MultipleField") && fieldCount <= 1)
            {
                args.IsHidden = true;
            }
            if (item.PropertyId.Equals("ID_SingleField") && fieldCount > 1)
            {
                args.IsHidden = true;
            }
            // Compression rows are hidden only in single-field mode.
            if (fieldCount <= 1)
            {
                if (item.PropertyId.Equals("ID_CompressionType"))
                {
                    PropertyDescriptorGridItem ECWCompressionItem = item as PropertyDescriptorGridItem;
                    if (ECWCompressionItem != null && ECWCompressionItem.PropertyValue.ToString().ToUpper().Equals("NONE"))
                    {
                        args.IsHidden = true;
                    }
                }

                if (item.PropertyId.Equals("ID_CompressionLevel"))
                {
                    PropertyDescriptorGridItem ECWCompressionLevelItem = item as PropertyDescriptorGridItem;
                    // The level row is hidden when the FieldInfoVM behind its parent row has
                    // compression type NONE, compared case-insensitively.
                    if (ECWCompressionLevelItem != null && ECWCompressionLevelItem.ParentItem != null && (((FieldInfoVM)((PropertyDescriptorGridItem)ECWCompressionLevelItem.ParentItem).PropertyValue).CompressionType.ToUpper().Equals("NONE")))
                    {
                        args.IsHidden = true;
                    }
                }
            }
            if (item.PropertyId.Equals("ID_InputFile"))
            {
                args.IsHidden = hideInputFileField;
            }

            // Projection mode rows need ShowCoordsysEditor set; a null CurrentProjection hides
            // them.
            if (item.PropertyId.Equals("ID_RasterInfo_ProjectionModes") || item.PropertyId.Equals("ID_RasterInfo_SubProjectionModes"))
            {
                if (!showCoordsysEditor)
                {
                    args.IsHidden = true;
                }
            }
        }
    }
}
