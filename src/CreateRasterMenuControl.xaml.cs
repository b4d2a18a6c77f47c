/*
 * Code-behind for a toggle button that opens a create-raster popup, where clicks inside the popup
 * close it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for CreateRasterMenuControl.xaml
    /// </summary>
    public partial class CreateRasterMenuControl : UserControl
    {
        public CreateRasterMenuControl()
        {
            InitializeComponent();
        }

		public void ToggleCreateRasterPopup()
		{
			// Flips the toggle and then runs its bound command, so programmatic toggling behaves
			// like a click; with no command only the checked state changes.
			CreateRasterButton.IsChecked = !CreateRasterButton.IsChecked;
			if (CreateRasterButton.Command != null)
			{
				CreateRasterButton.Command.Execute(null);
			}
		}

		private void Tb_OnClick(object sender, RoutedEventArgs e)
		{
			CreateRasterPopup.IsOpen = false;
			((ToggleButton)sender).IsChecked = false;
		}

		private void BtnCreateRasterMultifile_OnClick(object sender, RoutedEventArgs e)
		{
			CreateRasterPopup.IsOpen = false;
		}
    }
}
