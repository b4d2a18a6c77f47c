/*
 * Loads the control's XAML-defined layout when it is constructed and adds no behaviour of its own
 * beyond that markup.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LineInspectionOptions.xaml
    /// </summary>
    public partial class LineInspectionOptions : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineInspectionOptions"/> class.
        /// </summary>
        public LineInspectionOptions()
        {
            this.InitializeComponent();
        }
    }
}
