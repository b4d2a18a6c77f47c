/*
 * Draws one segment with pairs of short cross ticks spaced along it, returned as one frozen
 * geometry. The constructor sets up and freezes the pen from the base class. RenderItem starts one
 * wavelength in from the start point and moves toward the end in fixed steps, adding two ticks per
 * step until a position reaches or passes the end. Tick size and spacing scale with stroke
 * thickness.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace TeltaTro.RasterEngine.UI.Controls
{
    public class Style30 : BasePatternedLine
    {
        public Style30(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;
            _pen.EndLineCap = PenLineCap.Flat;
            _pen.Thickness = strokeThickness;
            // Freeze comes last, so every pen setting must be made before it; any later change to
            // the frozen pen would throw.
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // A thickness below 1 is treated as 1, so ticks and gaps never get smaller than they
            // are at thickness 1.
            double lineWidth = _strokeThickness;
            if (_strokeThickness < 1)
            {
                lineWidth = 1;
            }

            double wavelength = 22 * lineWidth;
            double amplitude = 1 * lineWidth;

            // The unit direction is turned 90 degrees and scaled to twice the width, so each tick
            // runs from +perp to -perp and is 4 widths long.
            Vector perp = new Vector(X2 - X1, Y2 - Y1);
            perp.Normalize();
            Matrix rotation = new Matrix();
            rotation.Rotate(90);
            perp *= rotation;
            perp *= 2 * lineWidth;
            double h = Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1));
            // segments is the length counted in wavelengths, so xunit and yunit are one wavelength
            // along the line and xamp and yamp are one amplitude. Example: width 1 on
            // (0,0)-(100,0) gives xunit 22 and xamp 1, so tick pairs fall at x 22/24, 46/48, 70/72
            // and 94/96, and the loop stops at 118.
            double segments = h / wavelength;
            double xunit = (X2 - X1) / segments;
            double yunit = (Y2 - Y1) / segments;
            double xamp = (X2 - X1) * amplitude / (segments * wavelength);
            double yamp = (Y2 - Y1) * amplitude / (segments * wavelength);
            PathFigure figureMain = new PathFigure(new Point(X1, Y1), new List<PathSegment>() { new LineSegment(new Point(X2, Y2), true) }, false);
            PathGeometry geometry = new PathGeometry() { Figures = { figureMain } };
            double xcurr = X1 + xunit;
            double ycurr = Y1 + yunit;
            // A zero-length line has no direction to step along, so it gets no ticks.
            while (h > 0)
            {
                // Only axes with a nonzero step are tested, so horizontal and vertical lines stop
                // on their moving coordinate alone.
                if ((xunit > 0 && xcurr >= X2) ||
                     (yunit > 0 && ycurr >= Y2) ||
                     (xunit < 0 && xcurr <= X2) ||
                     (yunit < 0 && ycurr <= Y2))
                {
                    break;
                }


                PathFigure figureOut1 = new PathFigure(new Point(xcurr + perp.X, ycurr + perp.Y), new List<PathSegment>() { new LineSegment(new Point(xcurr - perp.X, ycurr - perp.Y), true) }, false);
                xcurr += 2 * xamp;
                ycurr += 2 * yamp;
                if ((xunit > 0 && xcurr >= X2) ||
                    (yunit > 0 && ycurr >= Y2) ||
                    (xunit < 0 && xcurr <= X2) ||
                    (yunit < 0 && ycurr <= Y2))
                {
                    break;
                }

                PathFigure figureOut2 = new PathFigure(new Point(xcurr + perp.X, ycurr + perp.Y), new List<PathSegment>() { new LineSegment(new Point(xcurr - perp.X, ycurr - perp.Y), true) }, false);
                // Both ticks are added only after both positions pass the end test, so if the
                // second would reach the end, the first is dropped as well.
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
