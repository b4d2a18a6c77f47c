/*
 * Decides, row by row, whether the compression-level settings appear on the output settings
 * preferences page. Each row starts visible and passes through the base filter. Then, for the
 * continuous and imagery compression-level rows only, visibility follows whether the compression
 * method currently picked for that raster kind supports levels.
 */
using System;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;

namespace TeltaTro.RasterEngine.UI.Controls.Preferences
{
    public class OutputSettingsPreferenceCustomFilter : BaseFilter
    {
        public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Start visible so that the base filter and the checks below decide each row afresh.
            args.IsHidden = false;
            base.Filter(selectedObject, item, args);
            if (selectedObject is OutputSettingsPreferencesViewModel)
            {
                var selectedFilterObject = selectedObject as OutputSettingsPreferencesViewModel;
                if (item.PropertyId.Equals("ID_CompressionLevelContinuous"))
                {
                    try
                    {
                        // If reading the selected method throws, the row keeps whatever visibility
                        // the base filter set.
                        args.IsHidden = (!RasterCompressionTypeExtensions.AreCompressionLevelsSupported(selectedFilterObject.MrrCompressionMethodContinuous.SelectedValue.Key));
                    }
                    catch
                    {
                    }
                }
                else if (item.PropertyId.Equals("ID_CompressionLevelimagery"))
                {
                    try
                    {
                        args.IsHidden = (!RasterCompressionTypeExtensions.AreCompressionLevelsSupported(selectedFilterObject.MrrCompressionMethodImagery.SelectedValue.Key));
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
