/*
 * Code-behind for the hill-shade widget. When the user moves the shadow azimuth or elevation
 * control, the matching highlight control follows it, but only if the highlight held the same
 * value the shadow control had before the move.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Windows;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Interaction logic for HillShadeWidgetControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public partial class HillShadeWidgetControl
    {
        public HillShadeWidgetControl()
        {
            InitializeComponent();
        }

        private void SunShadowAzimuth_WidgetPositionChanged(object sender, ValueChangeEventArgs e)
        {
            int oldValue = e.OldValue;
            int newValue = e.NewValue;
            // Example: the shadow moves from 45 to 60, so a highlight at 45 follows to 60, while a
            // highlight the user set to 90 stays at 90.
            if (oldValue == (int) highlightAzimuth.Value)
            {
                highlightAzimuth.Value = newValue;
            }
        }

        private void SunShadowElevation_OnWidgetPositionChanged(object sender, ValueChangeEventArgs e)
        {
            int oldValue = e.OldValue;
            int newValue = e.NewValue;
            if (oldValue == (int) ucHighlightElevation.Value)
            {
                ucHighlightElevation.Value = newValue;
            }
        }
    }
}
