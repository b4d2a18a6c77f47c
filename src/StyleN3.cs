/*
 * Draws one segment with pairs of close cross ticks repeated along it, returned as one frozen
 * geometry. All sizes are fixed in units and ignore stroke thickness. RenderItem moves from the
 * start toward the end in steps of one 5-unit wavelength and adds two ticks per step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace TeltaTro.RasterEngine.UI.Controls
{
    public class StyleN3 : BasePatternedLine
    {
        public StyleN3(Brush strokeBrush, double strokeThickness) : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            double wavelength = 5;
            Vector perp = new Vector(X2 - X1, Y2 - Y1);
            perp.Normalize();
            Matrix rotation = new Matrix();
            rotation.Rotate(90);
            perp *= rotation;
            // Each tick reaches 4 units on each side of the line, 8 in all.
            perp *= 4;
            double h = Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1));
            double segments = h / wavelength;
            double xunit = (X2 - X1) / segments;
            double yunit = (Y2 - Y1) / segments;
            PathFigure figureMain = new PathFigure(new Point(X1, Y1), new List<PathSegment>() { new LineSegment(new Point(X2, Y2), true) }, false);
            PathGeometry geometry = new PathGeometry() { Figures = { figureMain } };
            double xcurr = X1 + xunit;
            double ycurr = Y1 + yunit;
            // A zero-length line has no direction to step along, so it gets no ticks.
            while (h > 0)
            {
                if ((xunit > 0 && xcurr >= X2) ||
                     (yunit > 0 && ycurr >= Y2) ||
                     (xunit < 0 && xcurr <= X2) ||
                     (yunit < 0 && ycurr <= Y2))
                {
                    break;
                }


                PathFigure figureOut1 = new PathFigure(new Point(xcurr - perp.X, ycurr - perp.Y), new List<PathSegment>() { new LineSegment(new Point(xcurr + perp.X, ycurr + perp.Y), true) }, false);
                // The second tick lies a fixed 2 units further along the line, so an axis the
                // line does not move along keeps its coordinate. No end test runs between the two
                // ticks, so the second one can land past the end point. Example: on (0,0)-(20,0)
                // each step is 5, giving ticks at x 5 and 7, then 12 and 14, then 19 and 21.
                xcurr += 2 * xunit / wavelength;
                ycurr += 2 * yunit / wavelength;
                PathFigure figureOut2 = new PathFigure(new Point(xcurr - perp.X, ycurr - perp.Y), new List<PathSegment>() { new LineSegment(new Point(xcurr + perp.X, ycurr + perp.Y), true) }, false);
                geometry.Figures.Add(figureOut1);
                geometry.Figures.Add(figureOut2);
                xcurr += xunit;
                ycurr += yunit;
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
