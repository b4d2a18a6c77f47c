// What the compression types take: Deflate a level and JPEG 2000 a quality level; LZW and PackBits none.
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.ViewModels.Preferences
{
    public static class RasterCompressionTypeExtensions
    {
        public static bool AreCompressionLevelsSupported(this RasterCompressionType type)
        {
            return type == RasterCompressionType.Deflate || type == RasterCompressionType.PyramidJpegJ2000;
        }
    }
}
