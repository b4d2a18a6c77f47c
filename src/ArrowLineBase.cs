/*
 * The base of the line shapes that end in an arrow head. A derived shape fills pathfigLine (its
 * start point) and polysegLine (the following points), adds pathfigLine to pathgeo, and returns
 * base.DefiningGeometry, which adds an open arrow head at the last point, pointing along the last
 * piece of the line.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public abstract class ArrowLineBase : Shape
    {
        private const double ArrowLength = 12;
        private const double ArrowAngle = 45;

        protected readonly PathGeometry pathgeo = new PathGeometry();
        protected readonly PathFigure pathfigLine = new PathFigure();
        protected readonly PolyLineSegment polysegLine = new PolyLineSegment();
        private readonly PathFigure _pathfigHead = new PathFigure();
        private readonly PolyLineSegment _polysegHead = new PolyLineSegment();

        protected ArrowLineBase()
        {
            pathfigLine.Segments.Add(polysegLine);
            _pathfigHead.Segments.Add(_polysegHead);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var points = polysegLine.Points;
                if (pathgeo.Figures.Contains(pathfigLine) && points.Count > 0)
                {
                    var end = points[points.Count - 1];
                    var back = (points.Count > 1 ? points[points.Count - 2] : pathfigLine.StartPoint) - end;
                    if (back.Length > 0)
                    {
                        back.Normalize();
                        back *= ArrowLength;
                        var rotation = new Matrix();
                        rotation.Rotate(ArrowAngle / 2);
                        _pathfigHead.StartPoint = end + back * rotation;
                        _polysegHead.Points.Clear();
                        _polysegHead.Points.Add(end);
                        rotation.Rotate(-ArrowAngle);
                        _polysegHead.Points.Add(end + back * rotation);
                        pathgeo.Figures.Add(_pathfigHead);
                    }
                }

                return pathgeo;
            }
        }
    }
}
