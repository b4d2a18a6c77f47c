/*
 * The choices of the contour tool. ContourType: contour lines over the grid (Continuous) or
 * contour regions over the whole grid. ContourMethods: contours at an equal spacing, or intervals
 * that the user defines by a spacing or a count (DefineCustom). IntervalType: how DefineCustom
 * defines them, by the difference between contours (a spacing) or by the number of contours spaced
 * evenly over the range.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public enum ContourType
    {
        Continuous,
        ContourOnWholeGrid
    }

    public enum ContourMethods
    {
        EqualSpacing,
        DefineCustom
    }

    public enum IntervalType : byte
    {
        SpecifyContOnContDifference,
        SpecifyContOnContSpacing
    }
}
