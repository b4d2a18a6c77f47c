// How the key that asked for intellisense came in.
namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public enum IntellisenseInteractionMode
    {
        None,
        Typing
    }
}
