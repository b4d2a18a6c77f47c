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

        /// <summary>How many samples the analyses take along a line.</summary>
        public int SampleFrequency { get; set; }

        /// <summary>Whether the tool windows show numbers with at most DecimalPlaces decimals.</summary>
        public bool RestrictDecimals { get; set; }

        public int DecimalPlaces { get; set; }

        /// <summary>The compression of multi-resolution rasters of continuous values, and its level.</summary>
        public RasterCompressionType MrrCompressionContinuous { get; set; }

        public int MrrCompressionLevelContinuous { get; set; }

        /// <summary>The compression of multi-resolution rasters of imagery, and its level.</summary>
        public RasterCompressionType MrrCompressionImagery { get; set; }

        public int MrrCompressionLevelImagery { get; set; }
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
            },
            SampleFrequency = 100,
            DecimalPlaces = 2,
            MrrCompressionContinuous = RasterCompressionType.Deflate,
            MrrCompressionLevelContinuous = 6,
            MrrCompressionImagery = RasterCompressionType.PyramidJpegJ2000,
            MrrCompressionLevelImagery = 6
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
                },
                SampleFrequency = preferences.SampleFrequency,
                RestrictDecimals = preferences.RestrictDecimals,
                DecimalPlaces = preferences.DecimalPlaces,
                MrrCompressionContinuous = preferences.MrrCompressionContinuous,
                MrrCompressionLevelContinuous = preferences.MrrCompressionLevelContinuous,
                MrrCompressionImagery = preferences.MrrCompressionImagery,
                MrrCompressionLevelImagery = preferences.MrrCompressionLevelImagery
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
