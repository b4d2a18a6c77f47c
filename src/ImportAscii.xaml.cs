/*
 * Code-behind for the ASCII import panel: builds its XAML content, then gives the inherited
 * property grid a base filter.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Windows;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public partial class ImportAscii : PropertyGridContainer
    {
        public ImportAscii()
        {
            InitializeComponent();
            _propertyGrid.CustomFilter = new BaseFilter();
        }
    }
}
