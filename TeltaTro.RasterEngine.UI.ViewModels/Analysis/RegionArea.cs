/*
 * The area of the rasters that a tool works on, the value of its region-type choice: the whole
 * extent (FullRaster), a rectangle, or the extent of the map that shows the raster.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public enum RegionArea
    {
        FullRaster = 0,
        Rectangle = 1,
        MapExtent = 2
    }
}
