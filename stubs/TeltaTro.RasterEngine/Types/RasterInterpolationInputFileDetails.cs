// Stand-in for the raster engine's description of one input point file of gridding.
namespace TeltaTro.Types
{
    public class RasterInterpolationInputFileDetails
    {
        public string FilePath { get; set; }
    }
}
