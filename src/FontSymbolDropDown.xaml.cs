/*
 * Code-behind for a symbol drop-down: builds the XAML-defined content and closes the selector
 * popup once a mouse button is released over the selector.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Interaction logic for FontSymbolDropDown.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public partial class FontSymbolDropDown : UserControl
    {
        public FontSymbolDropDown()
        {
            InitializeComponent();
        }

        private void SymbolSelector_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Closes on every release over the selector, whatever part of it was clicked.
            SymbolSelectorPopup.IsOpen = false;
        }
    }
}
