#region

using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Abstract representations of patterned lines.
    /// </summary>
    public abstract class BasePatternedLine : ILinePattern
    {
        protected double _strokeThickness;

        /// <summary>
        /// Renders line as geometry
        /// </summary>
        /// <returns></returns>
        public abstract Geometry RenderItem(double X1, double Y1, double X2, double Y2);

        protected Brush _strokeBrush = Brushes.Transparent;

        protected Pen _pen = new Pen();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strokeBrush"></param>
        /// <param name="strokeThickness"></param>
        public BasePatternedLine(Brush strokeBrush, double strokeThickness)
        {
            _strokeBrush = strokeBrush;
            _strokeThickness = strokeThickness;
        }

        public Pen LinePen { get { return _pen; } }
    }
}
