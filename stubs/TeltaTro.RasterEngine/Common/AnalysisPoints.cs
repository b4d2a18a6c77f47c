// Stand-in for the raster engine's analysis result points: a line-of-sight point and a cross-section
// point, as the viewshed and cross-section displays read them.
namespace TeltaTro.RasterEngine.Common
{
    public class LineOfSightPoint
    {
        public double X_Coord { get; set; }

        public double Y_Coord { get; set; }

        public double Value { get; set; }

        public double OffsetRequired { get; set; }

        public bool Visible { get; set; }
    }

    public class RasterCrossSection
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Value { get; set; }

        public PointStatus PointStatus { get; set; }
    }
}
