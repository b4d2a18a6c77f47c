// The library's example: the host's part in showing a tool, and no more. It hands the tool a small
// ASCII grid (a hill) as the raster to contour, creates ContoursViewModel and the Contours control
// and shows them in a window; the engine and host stand-ins of stubs/ stand behind them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var viewModel = new ContoursViewModel();
            viewModel.InputFileUpload.SelectedValue = WriteHill();
            var contours = new Contours { DataContext = viewModel, WindowId = 1 };
            var window = new Window { Title = "Contours", Width = 420, Height = 640, Content = contours };
            window.Activated += (sender, e) => MiMapBasicUtility.SetUserControlActive(contours.WindowId);
            new Application().Run(window);
        }

        /// <summary>Writes a 20 by 20 grid whose values fall from 100 at its centre, and returns its path.</summary>
        private static string WriteHill()
        {
            var path = Path.Combine(Path.GetTempPath(), "contours-example.asc");
            var rows = Enumerable.Range(0, 20).Select(row => string.Join(" ", Enumerable.Range(0, 20).Select(
                column => (100 - (5 * Math.Sqrt(((row - 9.5) * (row - 9.5)) + ((column - 9.5) * (column - 9.5))))).ToString("0.##", CultureInfo.InvariantCulture))));
            File.WriteAllText(path, "ncols 20\nnrows 20\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n" + string.Join("\n", rows) + "\n");
            return path;
        }
    }
}
