// Where a content sits in its box: the nine places of a three by three grid.
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public enum ContentPlacement
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
