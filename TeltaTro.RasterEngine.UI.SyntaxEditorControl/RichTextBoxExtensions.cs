// The plain text of a rich text box, as the expression editor's callers read it.
using System.Windows.Controls;
using System.Windows.Documents;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public static class RichTextBoxExtensions
    {
        /// <summary>
        /// The document's text, each paragraph ended by a line break.
        /// </summary>
        public static string Text(this RichTextBox textBox)
        {
            return new TextRange(textBox.Document.ContentStart, textBox.Document.ContentEnd).Text;
        }

        public static bool IsEmpty(this RichTextBox textBox)
        {
            return string.IsNullOrWhiteSpace(textBox.Text());
        }
    }
}
