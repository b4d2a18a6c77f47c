/*
 * Draws a polyline shape from a bindable point collection, reusing path objects held by the
 * arrow-line base type. Reading DefiningGeometry rebuilds the figure from the current points and
 * then returns the base geometry.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// A class to draw Polyline with Arrow
    /// </summary>
    public class ArrowPolyline : ArrowLineBase
    {
        // The points property

#pragma warning disable SA1600 // Elements must be documented
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register("Points", typeof(PointCollection), typeof(ArrowPolyline), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));
#pragma warning restore SA1600 // Elements must be documented

        /// <summary>
        /// Gets or sets the point for the PointCollection
        /// </summary>
        public PointCollection Points
        {
            get
            {
                return (PointCollection)this.GetValue(PointsProperty);
            }

            set
            {
                this.SetValue(PointsProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrowPolyline"/> class.
        /// </summary>
        public ArrowPolyline()
        {
            // The property's default is null, so each instance gets its own empty collection;
            // DefiningGeometry reads Count and would fail on null.
            this.Points = new PointCollection();
        }

        /// <summary>
        /// Gets the polyline geometry
        /// </summary>
        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                // Clearing first means an empty point list yields no figure at all.
                this.pathgeo.Figures.Clear();

                if (this.Points.Count > 0)
                {
                    // The first point starts the figure and the rest become one poly-line segment,
                    // so three points give two connected line pieces and a single point gives no
                    // segment.
                    this.pathfigLine.StartPoint = this.Points[0];
                    this.polysegLine.Points.Clear();
                    for (int i = 1; i < this.Points.Count; i++)
                    {
                        this.polysegLine.Points.Add(this.Points[i]);
                    }

                    this.pathgeo.Figures.Add(this.pathfigLine);
                }

                return base.DefiningGeometry;
            }
        }
    }
}
