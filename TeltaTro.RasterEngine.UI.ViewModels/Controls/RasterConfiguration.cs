/*
 * The settings of the raster tools, which the host may change at start:
 * AllowedExtensionForCompressionSetting lists, comma separated, in lower case with their dots, the
 * output extensions that can be compressed.
 */
using System.Collections.Specialized;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public static class RasterConfiguration
    {
        public static readonly NameValueCollection AppSettings = new NameValueCollection
        {
            { "AllowedExtensionForCompressionSetting", ".tif,.tiff" }
        };
    }
}
