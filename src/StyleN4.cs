/*
 * Draws a triple line as one frozen geometry: the segment itself plus one parallel on each side.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace TeltaTro.RasterEngine.UI.Controls
{
    public class StyleN4 : BasePatternedLine
    {
        public StyleN4(Brush strokeBrush, double strokeThickness) : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness; 
            _pen.Freeze(); 
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // The side offset is the direction turned 90 degrees at length 2 units. It does not
            // follow stroke thickness, so the outer lines always sit 2 units from the centre.
            // Example: (0,0)-(10,0) gives lines at y -2, 0 and 2.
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
            PathFigure figureOut2 = new PathFigure(new Point(X1, Y1), new List<PathSegment>()
            {
                new LineSegment(new Point(X2, Y2), true)
            }, false);
            PathFigure figureOut3 = new PathFigure(new Point(X1 + perp.X, Y1 + perp.Y), new List<PathSegment>()
            {
                new LineSegment(new Point(X2 + perp.X, Y2 + perp.Y), true)
            }, false);
            PathGeometry geometry = new PathGeometry()
            {
                Figures = {figureOut1, figureOut2, figureOut3}
            };
            geometry.Freeze();
            return geometry;
        }
    }
}
