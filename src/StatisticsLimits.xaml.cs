using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for StatisticsLimits.xaml
    /// </summary>
    public partial class StatisticsLimits : UserControl
    {
        public StatisticsLimits()
        {
            InitializeComponent();
        }
    }
}
