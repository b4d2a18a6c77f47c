/*
 * Draws three parallel lines. The outer two are shifted along a direction turned only 45 degrees,
 * so they move both sideways and along the segment, and their ends are staggered against the
 * centre line.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace TeltaTro.RasterEngine.UI.Controls
{
    public class StyleC32 : BasePatternedLine
    {
        public StyleC32(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.Freeze(); 
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            Vector perp = new Vector(X2 - X1, Y2 - Y1);
            perp.Normalize();
            Matrix rotation = new Matrix();
            // A 45-degree turn at length 2 splits the offset into about 1.41 units across the line
            // and 1.41 along it. Example: (0,0)-(10,0) gives (-1.41,-1.41)-(8.59,-1.41), the
            // centre (0,0)-(10,0), and (1.41,1.41)-(11.41,1.41).
            rotation.Rotate(45);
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
