// Stand-in for the raster engine's user preferences store. The preferences live in memory for the
// life of the process; the native formats are the drivers of the stand-in, there are no GDAL formats.
using System.Linq;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.Preferences.Higis;

namespace TeltaTro.RasterEngine.Common
{
    public class RasterPreferences
    {
        public PreferencesHandler Handler { get; set; }
    }

    public static class RasterConfig
    {
        private static RasterPreferences _saved = new RasterPreferences
        {
            Handler = new PreferencesHandler
            {
                NativeFormats = new FormatPreferences(RasterDriverUtil.Drivers.Select(d => new FormatPreference
                {
                    Description = d.Capabilities.Name,
                    EnableRendering = true,
                    EnableProcessing = true
                })),
                GdalFormats = new FormatPreferences(Enumerable.Empty<FormatPreference>())
            }
        };

        /// <summary>
        /// Returns a copy of the saved preferences; changes to it count once it is saved.
        /// </summary>
        public static RasterPreferences GetUserPreferences()
        {
            return Copy(_saved);
        }

        public static void SaveUserPreferences(RasterPreferences preferences)
        {
            _saved = Copy(preferences);
        }

        private static RasterPreferences Copy(RasterPreferences preferences)
        {
            var handler = preferences.Handler;
            return new RasterPreferences
            {
                Handler = new PreferencesHandler
                {
                    NativeFormats = new FormatPreferences(handler.NativeFormats.SupportedFormats.Select(Copy)),
                    GdalFormats = new FormatPreferences(handler.GdalFormats.SupportedFormats.Select(Copy)),
                    BlockAccess = handler.BlockAccess
                }
            };
        }

        private static FormatPreference Copy(FormatPreference format)
        {
            return new FormatPreference
            {
                Description = format.Description,
                EnableRendering = format.EnableRendering,
                EnableProcessing = format.EnableProcessing
            };
        }
    }
}
