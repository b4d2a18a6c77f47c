/*
 * Shows histogram statistics and exports the bin data to CSV. A data-context change sets a flag,
 * and the next binding target update consumes it to ask the view model to recompute once. The
 * export button asks for a file name. For a .csv name it writes a header taken from the grid's
 * column headers, then one line per bin from the shared histogram bin points, with fields
 * separated by the current culture's list separator.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using TeltaTro.RasterEngine.UI;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.PropertyGrid;
    using TeltaTro.RasterEngine.UI.ViewModels;

    /// <summary>
    /// Interaction logic for StatsHistogram.xaml
    /// </summary>
    public partial class StatsHistogram : UserControl
    {
        /// <summary>
        /// defines if the first enrty in histogram
        /// </summary>
        bool isBindingInitiated = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatsHistogram" /> class.
        /// </summary>
        public StatsHistogram()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles target updation in the Histogram
        /// </summary>
        /// <param name="sender">Source of event</param>
        /// <param name="e">Event arguments</param>
        private void OnHistogramTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Deferring to Loaded priority lets the binding finish before the view model is
            // invalidated.
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    StatsHistogramViewModel vm = this.DataContext as StatsHistogramViewModel;
                    if (this.isBindingInitiated && vm != null)
                    {
                        // Clearing the flag first means later target updates for the same context
                        // do nothing, so only the first update after each context change triggers
                        // Invalidate.
                        this.isBindingInitiated = false;                        
                        vm.Invalidate();
                    }
                }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Handle on Data context changed
        /// </summary>
        /// <param name="sender">Source Of events</param>
        /// <param name="e">Event parameters</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.isBindingInitiated = true;
        }        

        /// <summary>
        /// The export data grid _on click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ExportDataGrid_OnClick(object sender, RoutedEventArgs e)
        {
            FileUIEventArgs eventArgs = new FileUIEventArgs();
            eventArgs.Filters = FileSystemUtils.ConstructFileTypeFilter(new[] { FileSystemUtils.FileTypeFilters.CSV }, false);
            string strFileName = FileSystemUtils.SaveFileAs(TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("Cross_Section_Save_Grid_Data"), eventArgs.Filters);

            if (string.IsNullOrEmpty(strFileName))
            {
                return;
            }

            // The check ignores case, so "DATA.CSV" is accepted; a name with any other extension
            // writes nothing.
            if (strFileName.ToLower().EndsWith(".csv"))
            {
                this.SaveToCSV(strFileName);
            }
        }

        /// <summary>
        /// The save to csv.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <returns>
        /// The save to csv.
        /// </returns>
        private bool SaveToCSV(string fileName)
        {
            try
            {
                List<string> lines = new List<string>();
                List<string> headerPoints = new List<string>();
                foreach (DataGridColumn col in this.ColorPointsGrid.Columns)
                {
                    headerPoints.Add(col.Header.ToString());
                }

                // With two columns "a" and "b", this gives "a,b" under a culture whose list
                // separator is a comma, and "a;b" where it is a semicolon.
                var header = string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, headerPoints);
                lines.Add(header);

                // Rows are written in a fixed order of value, count, percentage and percentile, so
                // they line up with the header only when the grid's columns are in that same
                // order.
                if (HistogramPointsManager.HistogramBinPoints != null && HistogramPointsManager.HistogramBinPoints.Count >= 0)
                {
                    List<string> binPoints = new List<string>();
                    foreach (var item in HistogramPointsManager.HistogramBinPoints)
                    {
                        // "#.00" keeps two decimals and drops a leading zero, so 3.14159 becomes
                        // "3.14" and 0.5 becomes ".50". A count that cannot convert to an unsigned
                        // whole number throws, and the exception lands in the catch below.
                        var line = string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, new string[] { item.Value.ToString("#.00"), Convert.ToUInt64(item.DCount).ToString(), item.Percentage.ToString("#.00"), item.Percentile.ToString("#.00") });
                        binPoints.Add(line);
                    }

                    lines.AddRange(binPoints);
                }

                // WriteAllLines replaces an existing file; with no bins, only the header line is
                // written.
                File.WriteAllLines(fileName, lines);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a write error, is shown to the user and reported as
                // false; the click handler ignores the result.
                MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
