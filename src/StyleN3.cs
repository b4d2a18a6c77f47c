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
            while (true)
            {
                if ((xunit > 0 && xcurr >= X2) ||
                     (yunit > 0 && ycurr >= Y2) ||
                     (xunit < 0 && xcurr <= X2) ||
                     (yunit < 0 && ycurr <= Y2))
                {
                    break;
                }


                PathFigure figureOut1 = new PathFigure(new Point(xcurr - perp.X, ycurr - perp.Y), new List<PathSegment>() { new LineSegment(new Point(xcurr + perp.X, ycurr + perp.Y), true) }, false);
                // The second tick moves each coordinate by a fixed 2 units: plus where that axis's
                // step is positive, minus otherwise. No end test runs between the two ticks, so
                // the second one can land past the end point. Example: on (0,0)-(20,20) each step
                // is about 3.54 per axis, giving ticks near (3.54,3.54) and (5.54,5.54), then
                // (9.07,9.07) and (11.07,11.07), then (14.6,14.6) and (16.6,16.6).
                xcurr = ((xunit > 0) ? (xcurr + 2) : (xcurr - 2));
                ycurr = ((yunit > 0) ? (ycurr + 2) : (ycurr - 2));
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
