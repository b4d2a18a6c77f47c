using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public static class ExtensionMethods
    {
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out Rectangle rect);

        /// <summary>
        /// Adds the properties.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="hwnd">The hwnd.</param>
        public static void AddRasterWindowProperties(this Window window, IntPtr hwnd)
        {
            if (Application.Current != null)
                window.Owner = Application.Current.MainWindow;
            else if (Application.Current == null)
            {
                new WindowInteropHelper(window) {Owner = hwnd};
            }
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Gets the window rect.
        /// </summary>
        /// <param name="hWnd">The h WND.</param>
        /// <returns>Rectangle.</returns>
        public static Rectangle GetWindowRect(this IntPtr hWnd)
        {
            Rectangle edges;
            GetWindowRect(hWnd, out edges);
            // The native call fills the four fields with left, top, right and bottom.
            return Rectangle.FromLTRB(edges.X, edges.Y, edges.Width, edges.Height);
        }

        /// <summary>
        /// Gets the cell.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>DataGridCell.</returns>
        public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
        {
            if (row != null)
            {
                var presenter = MIRasterVisualTreeHelper.FindChild<DataGridCellsPresenter>(row);
                if (presenter == null)
                {
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    presenter = MIRasterVisualTreeHelper.FindChild<DataGridCellsPresenter>(row);
                }
                return (DataGridCell) presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }
            return null;
        }

        /// <summary>
        /// Loads the resource dictionaries from the Themes folder through their file names
        /// </summary>
        /// <param name="element"></param>
        /// <param name="resourceNames"></param>
        public static void LoadResourceDictionary(this FrameworkElement element, params string[] resourceNames)
        {
            foreach (var resourceName in resourceNames)
            {
                var uri = new Uri(string.Format("/{0};component/Themes/{1}",
                        typeof(BaseControl).Assembly.GetName().Name, resourceName),
                    UriKind.Relative);
                var dict = new ResourceDictionary {Source = uri};
                element.Resources.MergedDictionaries.Add(dict);
            }
        }
    }
}
