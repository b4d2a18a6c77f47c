/*
 * Draws its content's text as outlined glyph geometry. A content change turns the content's
 * ToString() into geometry using a fixed typeface and size, raises the minimum size to the
 * measured text extent, and requests a redraw. OnRender then fills that geometry with Foreground
 * and strokes it with a black 1.5-wide pen. A transparent rectangle template stands in for the
 * content, so the content is never shown as ordinary text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class OutlinedTextControl : System.Windows.Controls.ContentControl
    {
        private Geometry _textGeometry;
        private Brush _stroke = Brushes.Black;
        private double _strokeThickness = 1.5;
        private bool _bold = false;
        private bool _italic = false;
        private string fontFamilyName = "TeltaTro Symbols";
        private FontStyle fontStyle = FontStyles.Normal;
        private FontWeight fontWeight = FontWeights.Medium;
        private double _fontSize = 16;

        public OutlinedTextControl()
        {
            ContentTemplate = GetTemplate();
        }

        private DataTemplate GetTemplate()
        {
            ParserContext pc = null;
            pc = new ParserContext();
            pc.XmlnsDictionary.Add("", @"http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            pc.XmlnsDictionary.Add("x", @"http://schemas.microsoft.com/winfx/2006/xaml");

            // Transparent fill keeps the whole stretched area hit-testable while leaving the
            // outline drawn by OnRender visible.
            return (DataTemplate)XamlReader.Parse("<DataTemplate><Rectangle Fill=\"Transparent\" HorizontalAlignment=\"Stretch\" VerticalAlignment=\"Stretch\"/></DataTemplate>",pc);
        }

        /// <summary>
        /// Called when render
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawGeometry(Foreground, new Pen(_stroke, _strokeThickness), _textGeometry);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Cleared before rebuilding, so null content leaves no stale geometry from the
            // previous text.
            _textGeometry = null;
            if (newContent != null)
            {
                CreateText(newContent.ToString());
            }
        }

        private void CreateText(string text)
        {
            if (_bold) fontWeight = FontWeights.Bold;
            if (_italic) fontStyle = FontStyles.Italic;
            // Culture is fixed to en-us, and this brush does not affect the result, because
            // BuildGeometry keeps only the glyph outlines.
            FormattedText ft = new FormattedText(text,System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight,  new Typeface(new FontFamily(fontFamilyName), fontStyle, fontWeight, FontStretches.Normal), _fontSize, Brushes.Black);
            _textGeometry = ft.BuildGeometry(new Point(0, 0));
            // Minimum size follows the unstroked text extent; the 1.5 stroke can reach slightly
            // past it.
            MinWidth = ft.Width;
            MinHeight = ft.Height;
            InvalidateVisual();
        }
    }
}
