/*
 * Line pattern for the empty style: RenderItem returns null for any endpoints, and LinePen hands
 * out a new transparent, zero-width pen on every read.
 */
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class NullLine : ILinePattern
    {
        #region ILinePattern Members

        /// <summary>
        ///     Renders line as geometry
        /// </summary>
        /// <returns></returns>
        public Geometry RenderItem(double X1, double Y1, double X2, double Y2)
        {
            return null;
        }

        public Pen LinePen
        {
            get { return new Pen(Brushes.Transparent, 0); }
        }

        #endregion
    }
}
