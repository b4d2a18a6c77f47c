/*
 * Long-dash pattern with a dash of 5 and a gap of 1 pen widths. The constructor gives the
 * inherited pen the caller's brush and thickness, flat caps and that array, then freezes it.
 * RenderItem supplies a frozen straight path between the endpoints; the gaps come only from the
 * pen.
 */
#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifierContainsTypeName", MessageId = "Style4")]
    public class Style4 : BasePatternedLine
    {
        public Style4(Brush strokeBrush, double strokeThickness) : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            // Without flat caps, the half-thickness extensions at both dash ends would close the
            // narrow gaps.
            _pen.DashCap = PenLineCap.Flat;
            // At thickness 1 the line runs 5 units on and 1 off, so a 12-unit line shows two
            // dashes and two gaps.
            _pen.DashStyle = new DashStyle(new List<double> { 5, 1 }, 0);
            _pen.Freeze();
        }


        #region ILinePattern Members

        /// <summary>
        ///     Renders line as geometry
        /// </summary>
        /// <returns></returns>
        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // Unfilled single-segment figure, so only the pen's stroke shows.
            PathGeometry pathGeometry = new PathGeometry
                                        {
                                            Figures =
                                            {
                                                new PathFigure(
                                                    new Point(X1, Y1),
                                                    new List<PathSegment>
                                                    {new LineSegment(new Point(X2, Y2), true)},
                                                    false)
                                            }
                                        };
            pathGeometry.Freeze();
            return pathGeometry;
        }

        #endregion
    }
}
