/*
 * Draws a double line as one frozen geometry: two parallels, one on each side of the segment, with
 * nothing on the segment itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class StyleN5 : BasePatternedLine
    {
        public StyleN5(Brush strokeBrush, double strokeThickness) : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.Freeze(); 
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // The direction turned 90 degrees at length 2 is the side offset. It is fixed in units
            // and does not follow stroke thickness, so the two lines are always 4 units apart.
            // Example: (0,0)-(10,0) gives lines at y -2 and y 2.
            Vector perp = new Vector(X2 - X1, Y2 - Y1);
            perp.Normalize();
            Matrix rotation = new Matrix();
            rotation.Rotate(90);
            perp *= rotation;
            perp *= 2;

            PathFigure figureOut1 = new PathFigure(new Point(X1 - perp.X, Y1 - perp.Y), new List<PathSegment>()
            {
                new LineSegment(new Point(X2 - perp.X, Y2 - perp.Y), true)
            }, false);
            PathFigure figureOut2 = new PathFigure(new Point(X1 + perp.X, Y1 + perp.Y), new List<PathSegment>()
            {
                new LineSegment(new Point(X2 + perp.X, Y2 + perp.Y), true)
            }, false);

            PathGeometry geometry = new PathGeometry()
            {
                Figures = {figureOut1, figureOut2}
            };
            geometry.Freeze();
            return geometry;
        }
    }
}
