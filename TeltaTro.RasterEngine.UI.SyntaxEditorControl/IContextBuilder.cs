// A source of intellisense entries: the editor asks the builders registered for a typed key to fill an IntellisenseContext.
namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public interface IContextBuilder
    {
        /// <summary>
        /// Fills the context's lists for the word at the editor's caret.
        /// </summary>
        void BuildContext(RichSyntaxEditor editor, IntellisenseContext iContext);

        /// <summary>
        /// True when the lists depend on the contextual word and must be built on every key;
        /// false when they are the same each time, so the editor builds them once and keeps them
        /// until InvalidateSyntax.
        /// </summary>
        bool BuildAlways { get; }
    }
}
