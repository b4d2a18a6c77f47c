/*
 * Code-behind for a user control that only loads its XAML content and adds no logic of its own.
 */
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Interaction logic for RegionInspectionOptions.xaml
    /// </summary>
    public partial class RegionInspectionOptions : UserControl
    {
        #region Constructors

        public RegionInspectionOptions()
        {
            InitializeComponent();
        }

        #endregion
    }
}
