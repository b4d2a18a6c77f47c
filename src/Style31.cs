/*
 * Draws one segment with single cross ticks at regular spacing, returned as one frozen geometry.
 * It also gives the pen a dash pattern. RenderItem places the first tick one amplitude in from the
 * start point, then adds one tick per wavelength until the position reaches or passes the end.
 * Sizes scale with stroke thickness, which is never taken as less than 1.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace TeltaTro.RasterEngine.UI.Controls
{
    public class Style31 : BasePatternedLine
    {
        public Style31(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;
            // WPF measures dash lengths in multiples of pen thickness, so the pattern is 19
            // thicknesses drawn and 3 skipped at any width.
            _pen.DashStyle = new DashStyle(new List<double> { 19, 3 }, 0);
            _pen.EndLineCap = PenLineCap.Flat; 
            _pen.Thickness = strokeThickness;
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            double lineWidth = _strokeThickness;
            if (_strokeThickness < 1)
            {
                lineWidth = 1;
            }

            double wavelength = 22*lineWidth;
            double amplitude = 10*lineWidth;

            Vector perp = new Vector(X2 - X1, Y2 - Y1);
            perp.Normalize();
            Matrix rotation = new Matrix();
            rotation.Rotate(90);
            perp *= rotation;
            perp *= 2*lineWidth;
            double h = Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1));
            double segments = h / wavelength;
            double xunit = (X2 - X1) / segments;
            double yunit = (Y2 - Y1) / segments;
            double xamp = (X2 - X1) * amplitude / (segments * wavelength);
            double yamp = (Y2 - Y1) * amplitude / (segments * wavelength);
            PathFigure figureMain = new PathFigure(new Point(X1, Y1), new List<PathSegment>() { new LineSegment(new Point(X2, Y2), true) }, false);
            PathGeometry geometry = new PathGeometry() { Figures = { figureMain } };
            // The first tick is 10 widths along the line and the rest follow every 22 widths.
            // Example: width 1 on (0,0)-(100,0) puts ticks at x 10, 32, 54, 76 and 98, and the
            // next position, 120, ends the loop.
            double xcurr = X1 + xamp;
            double ycurr = Y1 + yamp;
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


                // Each tick crosses the line from -perp to +perp, reaching 2 widths on each side.
                PathFigure figureOut2 = new PathFigure(new Point(xcurr - perp.X, ycurr - perp.Y), new List<PathSegment>() { new LineSegment(new Point(xcurr + perp.X, ycurr + perp.Y), true) }, false);
                geometry.Figures.Add(figureOut2);
                xcurr += xunit;
                ycurr += yunit;
            }
            geometry.Freeze();
            return geometry;
        }
    }

}
