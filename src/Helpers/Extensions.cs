// The namespace of the controls' helper extensions, which Processing/MergeRasters,
// Processing/Rasterize and Gridding/NumericGroupSelectionControl import; none of their lines calls
// a member of it.
namespace TeltaTro.RasterEngine.UI.Controls.Helpers.Extensions
{
}
