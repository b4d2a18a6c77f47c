/*
 * Defines line styles that each configure and freeze the `_pen` in their constructor, then turn a
 * pair of endpoints into a frozen geometry through `RenderItem`. Styles 11 to 24 return a plain
 * single-segment line and give the pen a dash array, so their pattern appears only when the pen
 * strokes that line. Styles 25 to 29 leave the pen solid and build the pattern into the geometry
 * itself: the full baseline plus short perpendicular ticks placed at a fixed spacing along it. In
 * every constructor, all pen properties are set before `Freeze`. Every geometry that `RenderItem`
 * returns is frozen before it is handed back.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Dash entries alternate between dash length and gap length, in multiples of the pen
    /// thickness; at thickness 2 the 9,7 pair draws 18 units on and 14 off, repeating every 32
    /// units.
    /// </summary>
    public class Style11 : BasePatternedLine // includes a 9,7 dash pattern
    {
        public Style11(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            // Brush and thickness are written to `_pen` here so the pen is complete before it is
            // frozen at the end of the constructor.
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            // Flat dash caps end each dash exactly at its listed length; round or square caps
            // would lengthen every dash by half the thickness at both ends and shrink the gaps.
            _pen.DashCap = PenLineCap.Flat;
            // An offset of 0 starts the pattern with a full dash at (X1, Y1), so swapping the
            // endpoints moves that first dash to the other end of the line.
            _pen.DashStyle = new DashStyle(new List<double>() { 9, 7 }, 0);
            // Once frozen, the pen cannot be changed, so any pen setting has to be placed above
            // this call.
            _pen.Freeze();
        }

        /// <summary>
        /// Returns only the straight line between the endpoints; the dashes come from the pen when
        /// this geometry is stroked, not from the geometry.
        /// </summary>
        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // The figure is built open so no closing segment runs back from (X2, Y2) to (X1, Y1),
            // and its segment is marked stroked so the pen draws it.
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            // A frozen geometry is read-only and can be used from threads other than the one that
            // created it.
            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// The 17,15 pair repeats every 32 thickness units, the same repeat length as Style11 but with
    /// a longer dash and a shorter gap.
    /// </summary>
    public class Style12 : BasePatternedLine // includes a 17,15 dash pattern
    {
        public Style12(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            // Same rules as Style11: entries alternate dash and gap, scaled by the thickness set
            // just above.
            _pen.DashStyle = new DashStyle(new List<double>() { 17, 15 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // Each call builds a new single-figure geometry, so every returned line starts its
            // dash pattern afresh at (X1, Y1).
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }
    
    /// <summary>
    /// Dash 12, gap 4, dash 2, gap 4: one long and one short dash in a 22-unit repeat, scaled by
    /// pen thickness.
    /// </summary>
    public class Style13 : BasePatternedLine // includes a 12,4,2,4 dash pattern
    {
        public Style13(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 12, 4, 2, 4 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // The geometry is the same plain line as in the other dashed styles; only the pen's
            // dash array makes this style look different.
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }
    
    /// <summary>
    /// Dash 19, gap 2, dash 2, gap 2: a long dash and a short one separated by narrow gaps,
    /// repeating every 25 thickness units.
    /// </summary>
    public class Style14 : BasePatternedLine   // includes a 19,2,2,2 dash pattern
    {
        public Style14(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 19, 2, 2, 2 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Dash 19, gap 2, dash 5, gap 2: like Style14 but with a 5-unit second dash, repeating every
    /// 28 thickness units.
    /// </summary>
    public class Style15 : BasePatternedLine  // includes a 19,2,5,2 dash pattern
    {
        public Style15(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 19, 2, 5, 2 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Dash 33, gap 11, dash 7, gap 11: a long dash and a short dash with wide gaps, repeating
    /// every 62 thickness units.
    /// </summary>
    public class Style16 : BasePatternedLine // includes a 33,11,7,11 dash pattern
    {
        public Style16(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 33, 11, 7, 11 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Six entries give a 33-unit dash followed by two 5-unit dashes, each preceded by a 5-unit
    /// gap; the repeat is 58 thickness units.
    /// </summary>
    public class Style17 : BasePatternedLine // includes a 33,5,5,5,5,5 dash pattern
    {
        public Style17(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 33, 5, 5, 5, 5, 5 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Eight entries give a 33-unit dash followed by three 5-unit dashes with 5-unit gaps; the
    /// repeat is 68 thickness units.
    /// </summary>
    public class Style18 : BasePatternedLine // includes a 33,5,5,5,5,5,5,5 dash pattern
    {
        public Style18(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 33, 5, 5, 5, 5, 5, 5, 5 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// One 12-unit dash followed by two 2-unit dashes, each gap 4 units; the repeat is 28 thickness
    /// units.
    /// </summary>
    public class Style19 : BasePatternedLine // includes a 12,4,2,4,2,4 dash pattern
    {
        public Style19(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 12, 4, 2, 4, 2, 4 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// One 21-unit dash followed by two 2-unit dashes, each gap 3 units; the repeat is 34 thickness
    /// units.
    /// </summary>
    public class Style20 : BasePatternedLine // includes a 21,3,2,3,2,3 dash pattern
    {
        public Style20(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 21, 3, 2, 3, 2, 3 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Like Style20 but with three short dashes after the long one; the repeat is 39 thickness
    /// units.
    /// </summary>
    public class Style21 : BasePatternedLine // includes a 21,3,2,3,2,3,2,3 dash pattern
    {
        public Style21(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 21, 3, 2, 3, 2, 3, 2, 3 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Dash 7, gap 1, dash 2, gap 1: a tight long-short pattern repeating every 11 thickness units.
    /// </summary>
    public class Style22 : BasePatternedLine // includes a 7,1,2,1 dash pattern
    {
        public Style22(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 7, 1, 2, 1 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Like Style22 with a second 2-unit dash; the repeat is 14 thickness units.
    /// </summary>
    public class Style23 : BasePatternedLine // includes a 7,1,2,1,2,1 dash pattern
    {
        public Style23(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 7, 1, 2, 1, 2, 1 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Dashes of 11, 2, 5 and 2 units, each followed by a 1-unit gap, repeating every 24 thickness
    /// units.
    /// </summary>
    public class Style24 : BasePatternedLine // includes a 11,1,2,1,5,1,2,1 dash pattern
    {
        public Style24(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.Thickness = strokeThickness;
            _pen.DashCap = PenLineCap.Flat;
            _pen.DashStyle = new DashStyle(new List<double>() { 11, 1, 2, 1, 5, 1, 2, 1 }, 0);
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            PathGeometry path = new PathGeometry
            {
                Figures = {
                    new PathFigure(new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false)
                }
            };

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Draws the baseline plus ticks centred across it, spaced ten clamped thicknesses apart.
    /// </summary>
    public class Style25 : BasePatternedLine      
    {
        public Style25(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            // No dash array is set, so the pen stays solid and the pattern comes entirely from the
            // figures built in `RenderItem`.
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;
            
            // Flat end caps stop the baseline and each tick exactly at their endpoints instead of
            // extending them by half the thickness.
            _pen.EndLineCap = PenLineCap.Flat;
                        
            _pen.Thickness = strokeThickness;
            _pen.Freeze();
         }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // The spacing uses a thickness clamped to at least 1, so very thin or zero-width pens
            // still get ticks at a visible spacing; at 0.5 the cell is 10 units, not 5. The pen's
            // own thickness is left unchanged.
            double thickness = _strokeThickness;
            if (_strokeThickness < 1) 
            {
                thickness = 1;
            }

            double cellLength = 10 * thickness;

            // The line's unit direction, rotated 90 degrees, gives the perpendicular: for a line
            // along +X, (1,0) becomes (0,1). Multiplying a `Vector` by a `Matrix` ignores
            // translation, so only the rotation applies.
            Vector normal = new Vector(X2 - X1, Y2 - Y1);
            normal.Normalize();
            Matrix m = new Matrix();
            m.Rotate(90);
            normal = normal * m;
            // This is the half-length of a tick, 2 thicknesses to each side, so a whole tick is 4
            // thicknesses long.
            normal = normal * 2 * thickness;

            // determine number of sections and increments
            double n = System.Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1)) / cellLength;
            // `n` is the line length measured in cells and may be fractional; dividing each axis
            // delta by `n` makes (dx, dy) exactly one cell along the line. For example,
            // (0,0)-(50,0) at thickness 1 gives n = 5, dx = 10, dy = 0.
            double dx = (X2 - X1) / n;
            double dy = (Y2 - Y1) / n;

            // The full baseline is the first figure; ticks are added later as separate open
            // figures, so none of them is joined to the baseline or to each other.
            PathFigure figure = new PathFigure(
                                   new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false);

            PathGeometry path = new PathGeometry
            {
                Figures = {figure}
            };

            // A zero-length line gives n = 0, and NaN coordinates give NaN; in either case only
            // the baseline is returned. This keeps the loop below from running with dx and dy both
            // zero or NaN, where its exit test could never be met.
            if (n <= 0 || double.IsNaN(n))
            {
                path.Freeze();
                return path;
            }

            // The first tick sits one cell from the start, not at (X1, Y1).
            double x = X1 + dx;
            double y = Y1 + dy;

            // The loop stops once the position reaches or passes X2 along a moving X axis, or Y2
            // along a moving Y axis. Because n > 0, at least one of dx and dy is nonzero. In the
            // 50-unit example, ticks land at x = 10, 20, 30 and 40, and x = 50 ends the loop, so
            // neither endpoint gets a tick.
            while (! ( (dx > 0 && x >= X2) || (dy > 0 && y >= Y2) || (dx < 0 && x <= X2) || (dy < 0 && y <= Y2)) )
            {

                // Each tick crosses the line through (x, y); with the example's normal of (0, 2),
                // the first tick runs from (10, -2) to (10, 2).
                PathFigure figure2 = new PathFigure(
                                    new Point(x - normal.X, y - normal.Y),
                                    new List<PathSegment> { new LineSegment(new Point(x + normal.X, y + normal.Y), true) },
                                    false);

                path.Figures.Add(figure2);

                x += dx;
                y += dy;
            }

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Same construction as Style25 with a 16-thickness cell, so a 50-unit line at thickness 1 gets
    /// ticks at 16, 32 and 48 only.
    /// </summary>
    public class Style26 : BasePatternedLine
    {
        public Style26(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;

            _pen.EndLineCap = PenLineCap.Flat;

            _pen.Thickness = strokeThickness;
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // The clamp to 1 affects only the spacing and tick length, never the pen that strokes
            // them.
            double thickness = _strokeThickness;
            if (_strokeThickness < 1)
            {
                thickness = 1;
            }

            double cellLength = 16 * thickness;

            Vector normal = new Vector(X2 - X1, Y2 - Y1);
            normal.Normalize();
            Matrix m = new Matrix();
            m.Rotate(90);
            normal = normal * m;
            normal = normal * 2 * thickness;

            // determine number of sections and increments
            double n = System.Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1)) / cellLength;
            // (dx, dy) is one 16-thickness cell along the line, whatever the line's angle.
            double dx = (X2 - X1) / n;
            double dy = (Y2 - Y1) / n;

            PathFigure figure = new PathFigure(
                                   new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false);

            PathGeometry path = new PathGeometry
            {
                Figures = { figure }
            };

            // This guard also protects against a zero-length line, whose n is 0 and whose steps
            // would never advance the loop.
            if (n <= 0 || double.IsNaN(n))
            {
                path.Freeze();
                return path;
            }

            double x = X1 + dx;
            double y = Y1 + dy;

            while (!((dx > 0 && x >= X2) || (dy > 0 && y >= Y2) || (dx < 0 && x <= X2) || (dy < 0 && y <= Y2)))
            {

                // The tick is centred on the line and 4 thicknesses long, as in Style25.
                PathFigure figure2 = new PathFigure(
                                    new Point(x - normal.X, y - normal.Y),
                                    new List<PathSegment> { new LineSegment(new Point(x + normal.X, y + normal.Y), true) },
                                    false);

                path.Figures.Add(figure2);

                x += dx;
                y += dy;
            }

            path.Freeze();
            return path;

        }
    }

    /// <summary>
    /// Same construction as Style25 with a 24-thickness cell; a 50-unit line at thickness 1 gets
    /// ticks at 24 and 48.
    /// </summary>
    public class Style27 : BasePatternedLine
    {
        public Style27(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;

            _pen.EndLineCap = PenLineCap.Flat;

            _pen.Thickness = strokeThickness;
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            double thickness = _strokeThickness;
            if (_strokeThickness < 1)
            {
                thickness = 1;
            }

            double cellLength = 24 * thickness;

            Vector normal = new Vector(X2 - X1, Y2 - Y1);
            normal.Normalize();
            Matrix m = new Matrix();
            m.Rotate(90);
            normal = normal * m;
            normal = normal * 2 * thickness;

            // determine number of sections and increments
            double n = System.Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1)) / cellLength;
            // With the larger cell, short lines may get no ticks at all: any line of 24 units or
            // less at thickness 1 ends the loop before its first tick.
            double dx = (X2 - X1) / n;
            double dy = (Y2 - Y1) / n;

            PathFigure figure = new PathFigure(
                                   new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false);

            PathGeometry path = new PathGeometry
            {
                Figures = { figure }
            };

            if (n <= 0 || double.IsNaN(n))
            {
                path.Freeze();
                return path;
            }

            double x = X1 + dx;
            double y = Y1 + dy;

            // The exit test is the same as in Style25: reaching either end coordinate on a moving
            // axis stops the ticks.
            while (!((dx > 0 && x >= X2) || (dy > 0 && y >= Y2) || (dx < 0 && x <= X2) || (dy < 0 && y <= Y2)))
            {

                PathFigure figure2 = new PathFigure(
                                    new Point(x - normal.X, y - normal.Y),
                                    new List<PathSegment> { new LineSegment(new Point(x + normal.X, y + normal.Y), true) },
                                    false);

                path.Figures.Add(figure2);

                x += dx;
                y += dy;
            }

            path.Freeze();
            return path;

        }
    }

    /// <summary>
    /// Draws half-ticks that start on the line and reach out 3 thicknesses, alternating sides from
    /// one tick to the next.
    /// </summary>
    public class Style28 : BasePatternedLine
    {
        public Style28(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;

            _pen.EndLineCap = PenLineCap.Flat;

            _pen.Thickness = strokeThickness;
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            // `forward` chooses the side of the next tick and flips after every tick.
            bool forward = true;

            double thickness = _strokeThickness;
            if (_strokeThickness < 1)
            {
                thickness = 1;
            }

            double cellLength = 10 * thickness;           

            Vector normal = new Vector(X2 - X1, Y2 - Y1);
            normal.Normalize();
            Matrix m = new Matrix();
            m.Rotate(90);
            normal = normal * m;
            // At 3 thicknesses, a half-tick reaches farther than the 2-thickness half of a centred
            // tick in Style25, because it extends to one side only.
            normal = normal * 3 * thickness;            

            // determine number of sections and increments
            double n = System.Math.Sqrt( (X2 - X1)*(X2 - X1) + (Y2 - Y1)*(Y2 - Y1)) / cellLength;
            double dx = (X2 - X1) / n;
            double dy = (Y2 - Y1) / n;

            PathFigure figure = new PathFigure(
                                   new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false);

            PathGeometry path = new PathGeometry
            {
                Figures = {figure}
            };

            // The zero-length guard works as in Style25 and returns just the baseline.
            if (n <= 0 || double.IsNaN(n))
            {
                path.Freeze();
                return path;
            }

            double x = X1 + dx;
            double y = Y1 + dy;
			
            // For (0,0)-(40,0) at thickness 1, the normal is (0,3), so ticks run from x = 10 to
            // (10,3), from x = 20 to (20,-3) and from x = 30 to (30,3); x = 40 ends the loop.
            while (! ( (dx > 0 && x >= X2) || (dy > 0 && y >= Y2) || (dx < 0 && x <= X2) || (dy < 0 && y <= Y2)) )
            {
                PathFigure figure2 = new PathFigure(
                                     new Point(x, y), 
                                     new List<PathSegment> { new LineSegment(new Point(forward ? x + normal.X : x - normal.X,
                                                                                        forward ? y + normal.Y : y - normal.Y),
		                                                                     true ) },
                                     false);
                // The side flips only after a tick has been built, so the first tick always goes
                // toward +normal.
                forward = !forward;

                path.Figures.Add(figure2);

                x += dx;
                y += dy;
            }

            path.Freeze();

            return path;
        }
    }

    /// <summary>
    /// Like Style28, but each position gets a pair of parallel half-ticks on the same side, 2
    /// thicknesses apart, and the pairs alternate sides.
    /// </summary>
    public class Style29 : BasePatternedLine
    {
        public Style29(Brush strokeBrush, double strokeThickness)
            : base(strokeBrush, strokeThickness)
        {
            _pen.Brush = strokeBrush;
            _pen.DashCap = PenLineCap.Flat;

            _pen.EndLineCap = PenLineCap.Flat;

            _pen.Thickness = strokeThickness;
            _pen.Freeze();
        }

        public override Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            bool forward = true;

            double thickness = _strokeThickness;
            if (_strokeThickness < 1)
            {
                thickness = 1;
            }

            double cellLength = 12 * thickness;
            // This is the along-line gap between the two ticks of a pair, before it is doubled.
            double doubleOffset = 1 * thickness;

            Vector normal = new Vector(X2 - X1, Y2 - Y1);
            normal.Normalize();
            Matrix m = new Matrix();
            m.Rotate(90);
            normal = normal * m;
            normal = normal * 3 * thickness;

            // determine number of sections and increments
            double n = System.Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1)) / cellLength;
            double dx = (X2 - X1) / n;
            double dy = (Y2 - Y1) / n;
            // n * cellLength equals the line length, so (ddx, ddy) is a step of doubleOffset along
            // the line. For (0,0)-(50,0) at thickness 1, n ≈ 4.17, dx = 12 and ddx = 1.
            double ddx = (X2 - X1) * doubleOffset / (n * cellLength);
            double ddy = (Y2 - Y1) * doubleOffset / (n * cellLength);

            PathFigure figure = new PathFigure(
                                   new Point(X1, Y1),
                                   new List<PathSegment>{new LineSegment(new Point(X2, Y2), true)},
                                   false);

            PathGeometry path = new PathGeometry
            {
                Figures = {figure}
            };

            // A zero-length line returns just the baseline, as in the other tick styles.
            if (n <= 0 || double.IsNaN(n))
            {
                path.Freeze();
                return path;
            }

            double x = X1 + dx;
            double y = Y1 + dy;

            while (!((dx > 0 && x >= X2) || (dy > 0 && y >= Y2) || (dx < 0 && x <= X2) || (dy < 0 && y <= Y2)))
            {
                PathFigure figure2 = new PathFigure(
                                     new Point(x, y),
                                     new List<PathSegment> { new LineSegment(new Point(forward ? x + normal.X : x - normal.X,
                                                                                       forward ? y + normal.Y : y - normal.Y),
                                                                             true ) },
                                     false);

                // This moves 2 * doubleOffset along the line to the position of the pair's second
                // tick.
                x = x + (2 * ddx);
                y = y + (2 * ddy);
                // The break comes before either figure is added, so when the second tick would
                // reach or pass the end, the whole pair is dropped, first tick included.
                if ((dx > 0 && x >= X2) || (dy > 0 && y >= Y2) || (dx < 0 && x <= X2) || (dy < 0 && y <= Y2)) break;

                PathFigure figure3 = new PathFigure(
                                     new Point(x, y),
                                     new List<PathSegment> { new LineSegment(new Point(forward ? x + normal.X : x - normal.X,
                                                                                       forward ? y + normal.Y : y - normal.Y),
                                                                             true ) },
                                     false);

                // The side flips once per pair, so both ticks of a pair lean the same way.
                forward = !forward;

                path.Figures.Add(figure2);
                path.Figures.Add(figure3);

                // The next pair starts one cell past the second tick, so pairs repeat every
                // cellLength + 2 * doubleOffset, which is 14 units at thickness 1. In the 50-unit
                // example, pairs sit at 12 and 14 (+3), 26 and 28 (-3), and 40 and 42 (+3); x = 54
                // then ends the loop.
                x = x + dx;
                y = y + dy;
            }

            path.Freeze();

            return path;
        }
    }
}
