/*
 * Lets a drag thumb resize two panels together by the drag's vertical change.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls.Warp
{
    public partial class ControlPointsView : System.Windows.Controls.UserControl
    {
        public ControlPointsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each panel's height becomes its actual height plus the change: 200 dragged by -30 gives
        /// 170. A negative result throws, and that throw is ignored.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            try
            {
                GridPanel.Height = GridPanel.ActualHeight + e.VerticalChange;
                IntervalGrid.Height = IntervalGrid.ActualHeight + e.VerticalChange;
            }
            catch { }
        }
    }
}
