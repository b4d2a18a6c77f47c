// Stand-in for the raster engine's merge input: one grid to merge, the primary one first.
namespace TeltaTro.RasterEngine.Common
{
    public class MergeGridItem
    {
        public string GridFileName { get; set; }

        public bool IsPrimary { get; set; }

        public bool HasError { get; set; }
    }
}
