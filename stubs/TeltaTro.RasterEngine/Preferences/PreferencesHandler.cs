// Stand-in for the raster engine's preferences handler: the raster formats with their rendering and
// processing switches, and the block access switch.
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.RasterEngine.Preferences.Higis
{
    public class PreferencesHandler
    {
        public FormatPreferences NativeFormats { get; set; }

        public FormatPreferences GdalFormats { get; set; }

        public bool BlockAccess { get; set; }
    }

    public class FormatPreferences
    {
        public FormatPreferences(IEnumerable<FormatPreference> formats)
        {
            SupportedFormats = formats.ToArray();
        }

        public FormatPreference[] SupportedFormats { get; private set; }

        public int NumFormats
        {
            get { return SupportedFormats.Length; }
        }
    }

    public class FormatPreference
    {
        public string Description { get; set; }

        public bool EnableRendering { get; set; }

        public bool EnableProcessing { get; set; }
    }
}
