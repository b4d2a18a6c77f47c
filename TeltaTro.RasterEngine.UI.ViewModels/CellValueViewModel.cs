/*
 * The cell-value panel: the values of the rasters in InputFile at the map locations that the host
 * hands in (CaptureCellValues), one row per location in CapturedValuesDataGrid: X, Y, then one
 * column per raster, empty where the location has no value. A change to the raster list replaces
 * the table with one whose columns follow the list, and a capture raises CapturedValuesDataGrid too.
 * SaveDataTableToCSV writes the table with a header line, its fields separated by the culture's list
 * separator. CloseCommand and HelpCommand go through the host.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class CellValueViewModel : BaseVm
    {
        private DataTable _capturedValuesDataGrid;

        public CellValueViewModel()
        {
            InputFile = new RasterFieldBandSelectVm();
            InputFile.CombinedRasterList.CollectionChanged += (sender, e) => CreateTable();
            CreateTable();
            CloseCommand = new RelayCommand(p => MiMapBasicUtility.CloseActiveUserControl());
            HelpCommand = new RelayCommand(p => MiMapBasicUtility.ShowHelp("CellValue"));
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand HelpCommand { get; private set; }

        public RasterFieldBandSelectVm InputFile { get; private set; }

        public DataTable CapturedValuesDataGrid
        {
            get { return _capturedValuesDataGrid; }
            private set
            {
                _capturedValuesDataGrid = value;
                NotifyPropertyChanged();
            }
        }

        public void CaptureCellValues(double x, double y)
        {
            var row = CapturedValuesDataGrid.NewRow();
            row[0] = x;
            row[1] = y;
            var rasters = InputFile.CombinedRasterList.Where(r => !r.IsDummy).ToList();
            for (var i = 0; i < rasters.Count; i++)
            {
                var raster = RasterSampler.Open(rasters[i].FileName);
                var value = RasterSampler.ValueAt(raster, x, y);
                raster.Close(null);
                if (value.PointStatus == PointStatus.Valid)
                {
                    row[i + 2] = value.Value;
                }
            }

            CapturedValuesDataGrid.Rows.Add(row);
            NotifyPropertyChanged("CapturedValuesDataGrid");
        }

        /// <summary>Writes the table to the file, asking for one when none is given (none chosen: nothing written).</summary>
        public void SaveDataTableToCSV(string fileName = null)
        {
            fileName = fileName ?? FileSystemUtils.SaveFileAs(Strings.CellValue_SaveAs, FileSystemUtils.ConstructFileTypeFilter(new[] { FileSystemUtils.FileTypeFilters.CSV }));
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            var lines = new[] { string.Join(separator, CapturedValuesDataGrid.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) }
                .Concat(CapturedValuesDataGrid.Rows.Cast<DataRow>().Select(r => string.Join(separator, r.ItemArray.Select(v => string.Format(CultureInfo.CurrentCulture, "{0}", v)))));
            File.WriteAllLines(fileName, lines);
        }

        private void CreateTable()
        {
            var table = new DataTable();
            table.Columns.Add("X", typeof(double));
            table.Columns.Add("Y", typeof(double));
            foreach (var raster in InputFile.CombinedRasterList.Where(r => !r.IsDummy))
            {
                table.Columns.Add(table.Columns.Contains(raster.DisplayName) ? raster.DisplayName + " " + table.Columns.Count : raster.DisplayName, typeof(double));
            }

            CapturedValuesDataGrid = table;
        }
    }
}
