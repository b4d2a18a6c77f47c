// Stand-in for the raster engine's common enumerations (field types, compression, gridding methods,
// point status), with the members that the controls name.
namespace TeltaTro.RasterEngine.Common
{
    public enum RasterFieldType
    {
        RealPixelField,
        LongPixelField,
        ShortPixelField,
        BytePixelField,
        Classified
    }

    public enum RasterCompressionType
    {
        Deflate,
        LZW,
        PackBits,
        PyramidJpegJ2000
    }

    public enum NullType
    {
        USER_DEFINED
    }

    public enum PointStatus
    {
        Valid,
        /// <summary>The cell holds the no-data value.</summary>
        NullCell,
        /// <summary>The point lies outside the raster.</summary>
        OutsideRaster
    }

    public enum GriddingMethod
    {
        InverseDistanceWeighted,
        DataDensity,
        Triangulation,
        MinimumCurvature,
        Stamping,
        NearestNeighbour,
        NaturalNeighbour,
        DataPointSeparation
    }

    public enum GriddingIdwModel
    {
        Inverse,
        ModifiedShepards,
        Squared
    }

    /// <summary>The types of gridding's point files: delimited text, x y z text, MIF interchange, band interleaved.</summary>
    public enum RasterInterpolationInputFileType
    {
        Ascii,
        XYZ,
        Mif,
        Bil
    }
}
