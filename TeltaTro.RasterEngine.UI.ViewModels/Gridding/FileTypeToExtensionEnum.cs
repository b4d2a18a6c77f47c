// The file types whose extension a file list shows; All shows every extension.
namespace TeltaTro.RasterEngine.UI.ViewModels.Gridding
{
    public enum FileTypeToExtensionEnum
    {
        All
    }
}
