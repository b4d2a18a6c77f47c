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
            int value = e.OldValue;
            int oldValue = e.NewValue;
            if (value == (int) highlightAzimuth.Value)
            {
                highlightAzimuth.Value = oldValue;
            }
        }

        private void SunShadowElevation_OnWidgetPositionChanged(object sender, ValueChangeEventArgs e)
        {
            int value = e.OldValue;
            int oldValue = e.NewValue;
            if (value == (int) ucHighlightElevation.Value)
            {
                ucHighlightElevation.Value = oldValue;
            }
        }
    }
}
