/*
 * Draws dotted purple rectangles over a rich text box, one around each tag whose word is wrapped
 * in angle brackets. Callers fill the shared tag list. Each text change queues a redraw at
 * background priority. Rendering takes the union of the on-screen rectangles of each tag's start
 * and end positions, sizes the pen to one device pixel and snaps it to pixel guidelines.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Represents adorner which highlights the matching pattern of variables
    /// </summary>
    internal class RectangleAdorner : Adorner
    {
        /// <summary>
        /// Collection to store the match variable information with respective postions
        /// </summary>
        private List<Tag> _tags = new List<Tag>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleAdorner" /> class.
        /// </summary>
        /// <param name="textbox">The textbox calling this adorner</param>
        public RectangleAdorner(RichTextBox textbox)
            : base(textbox)
        {
            // A redraw is requested on every edit so the boxes follow the text as it reflows.
            textbox.TextChanged += (a, b) => this.SignalInvalidate();
        }

        /// <summary>
        /// Gets List of Tag
        /// </summary>
        public List<Tag> Tags
        {
            get { return this._tags; }
        }

        /// <summary>
        /// To invalidate the visual on change of textbox string
        /// </summary>
        private void SignalInvalidate()
        {
            var textbox = (RichTextBox)this.AdornedElement;
            // Deferring to background priority lets the text box finish layout first, so the
            // character rectangles read in OnRender reflect the new text rather than the old
            // positions.
            textbox.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.InvalidateVisual));
        }

        /// <summary>
        /// Override rendering function
        /// </summary>
        /// <param name="drawingContext">Drawing context</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.Tags == null)
            {
                return;
            }

            foreach (Tag tagsMatch in this.Tags)
            {
                // Only words shaped like "<name>" get a box; any other tag stays in the list but
                // is never drawn.
                if (tagsMatch.Word.StartsWith("<") && tagsMatch.Word.EndsWith(">")) /*Check if matching pattern contains </> items*/
                {
                    Rect start = tagsMatch.StartPosition.GetCharacterRect(LogicalDirection.Forward);
                    Rect end = tagsMatch.EndPosition.GetCharacterRect(LogicalDirection.Forward);
                    double dpiFactor = 1;
                    PresentationSource source = PresentationSource.FromVisual(this);
                    if (source != null && source.CompositionTarget != null)
                    {
                        Matrix matrix = source.CompositionTarget.TransformToDevice;
                        // M11 is the horizontal device scale; at 144 DPI it is 1.5, giving a
                        // dpiFactor of 0.667, so the 1-unit pen below covers exactly one physical
                        // pixel.
                        dpiFactor = 1 / matrix.M11;
                    }

                    Pen pen = new Pen(new SolidColorBrush(Colors.Purple), 1 * dpiFactor) { DashStyle = DashStyles.Dot };
                    double offset = pen.Thickness / 2;
                    // The union spans from the first character's box to the last one's, so a tag
                    // on a single line gets one enclosing rectangle.
                    Rect result = Rect.Union(start, end);
                    GuidelineSet guidelines = new GuidelineSet();
                    // Guidelines offset by half the pen width align the dotted edges to pixel
                    // boundaries, so they stay crisp instead of blurring across two pixels. The
                    // Pop after drawing keeps them from affecting later tags.
                    guidelines.GuidelinesX.Add(result.Left + offset);
                    guidelines.GuidelinesX.Add(result.Right + offset);
                    guidelines.GuidelinesY.Add(result.Top + offset);
                    guidelines.GuidelinesY.Add(result.Bottom + offset);

                    drawingContext.PushGuidelineSet(guidelines);
                    drawingContext.DrawRectangle(null, pen, result);
                    drawingContext.Pop();
                }
            }
        }
    }
}
