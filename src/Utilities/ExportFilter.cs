/*
 * Decides, for each property item of the selected object, whether the export property grid hides
 * it. For an ExportViewModel the item starts visible and goes through the base filter. It is then
 * hidden or shown by output type, the continuous flag and the null-cell and coordinate options.
 * For an OutputClipExtentViewModel, only the region details item is affected: it is hidden when
 * the clip type is None. A later assignment to IsHidden overrides an earlier one.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Utilities;
using TeltaTro.RasterEngine.UI.Resources;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls.Utilities
{
    /// <summary>
    /// Class ExportFilter.
    /// </summary>
    public class ExportFilter : BaseFilter
    {
        #region Methods

        /// <summary>
        /// return if property panel should be hidden and if readonly
        /// </summary>
        /// <param name="selectedObject"></param>
        /// <param name="item"></param>
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Reset first so every call starts from visible; items matched by no rule below keep
            // whatever the base filter decided.
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            if (selectedObject is ExportViewModel)
            {
                ExportViewModel vmDef = selectedObject as ExportViewModel;
                if (item.PropertyName.Equals("RecentFieldBandDetails") || item.PropertyId.Equals("ID_FieldBandSelect"))
                {
                    // Field and band selector items follow the selector's visibility unless a rule
                    // further down changes them again.
                    args.IsHidden = !vmDef.SinglefieldBandSelector.IsVisible;
                }
                var outType = vmDef.ExportToOption.SelectedValue.Value;
                // For IasiPDS output, every item in the export options category is hidden
                // regardless of the rules above.
                if (outType == ExportToOption.IasiPDS)
                {
                    if (item.PropertyCategory.Equals(Strings.ResourceManager.GetString("Category_ExportOptions"), StringComparison.CurrentCultureIgnoreCase))
                    {
                        args.IsHidden = true;
                    }
                }
                else
                {
                    // tabOption is true when the enum name matches the localized "Export_Tab"
                    // text, ignoring case, or when the type is Tab.
                    bool tabOption = outType.ToString().Equals(Strings.ResourceManager.GetString("Export_Tab"), StringComparison.CurrentCultureIgnoreCase);
                    if (vmDef.ExportToOption.SelectedValue.Value == ExportToOption.Tab)
                        tabOption = true;
                    // For continuous data, Tab items are shown only for tab output and Ascii items
                    // only otherwise. The null cell value appears only when null cells are
                    // written. Cell origin is hidden only for a bounding-box export without XY
                    // coordinates. Contains matches any id that includes the text.
                    if (vmDef.IsContinuous)
                    {
                        if (item.PropertyId.Contains("Id_Tab"))
                        {
                            args.IsHidden = !tabOption;
                        }
                        else if (item.PropertyId.Contains("Id_Ascii"))
                        {
                            args.IsHidden = tabOption;
                        }
                        else if (item.PropertyId.Equals("Id_NullCellValue"))
                        {
                            args.IsHidden = !vmDef.WriteNullCells;
                        }
                        else if (item.PropertyId.Equals("Id_ExportCellOriginAt"))
                        {
                            args.IsHidden = vmDef.ExportTabAs == ExportTabAsTypes.BoundingBox && !vmDef.WriteXYCellCoordinate;
                        }
                    }
                    else
                    {
                        // Inside this branch tabOption is always true, so Tab items are shown and
                        // Ascii items hidden; the other rules match the continuous case.
                        if (tabOption)
                        {
                            if (item.PropertyId.Contains("Id_Tab"))
                            {
                                args.IsHidden = !tabOption;
                            }
                            else if (item.PropertyId.Contains("Id_Ascii"))
                            {
                                args.IsHidden = tabOption;
                            }
                            else if (item.PropertyId.Equals("Id_NullCellValue"))
                            {
                                args.IsHidden = !vmDef.WriteNullCells;
                            }
                            else if (item.PropertyId.Equals("Id_ExportCellOriginAt"))
                            {
                                args.IsHidden = vmDef.ExportTabAs == ExportTabAsTypes.BoundingBox && !vmDef.WriteXYCellCoordinate;
                            }
                        }
                        else
                        {
                            // For non-continuous, non-tab output, the whole export options
                            // category is hidden except the contour options item. Here the
                            // category comparison is ordinal and case-sensitive, unlike the
                            // comparison used for IasiPDS.
                            if (item.PropertyCategory == Strings.ResourceManager.GetString("Category_ExportOptions") && item.PropertyId.Equals("ID_ContinuousContourOptions") == false)
                            {
                                args.IsHidden = true;
                            }
                        }
                    }
                }
              
            }
            else if (selectedObject is OutputClipExtentViewModel)
            {
                OutputClipExtentViewModel outputClipExtentDef = selectedObject as OutputClipExtentViewModel;
                if (item.PropertyId.Equals("ID_Export_RegionDetails"))
                {
                    // The clip type is compared by its integer key against the cast enum value.
                    args.IsHidden = outputClipExtentDef.ClipExtentType.SelectedValue.Key == (int)ClipExtentTypes.None;
                }
            }
        }

        #endregion
    }
}
