// One entry of the intellisense list: the text it shows and the template it inserts.
namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public class AutoCompleteItem
    {
        public string DisplayName { get; set; }

        public string Template { get; set; }

        /// <summary>
        /// How many characters back from the end of the inserted template the caret goes.
        /// </summary>
        public int CursorPosition { get; set; }

        public string Description { get; set; }
    }
}
