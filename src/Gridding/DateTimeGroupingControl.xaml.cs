/*
 * Code-behind for a user control whose constructor only loads the XAML-defined layout, with no
 * other logic.
 */
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls.Gridding
{    
    /// <summary>
    /// Interaction logic for DateTimeGroupingControl.xaml
    /// </summary>
    public partial class DateTimeGroupingControl : UserControl
    {
        public DateTimeGroupingControl()
        {
            InitializeComponent();
        }
    }
}
