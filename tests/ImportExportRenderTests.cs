// The export tool: ExportFilter over ExportViewModel (the table and ASCII options, the null value,
// the cell origin, the clip region), and what an export hands to the engine; render to file's and
// the ASCII import's runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.Controls.Utilities;
using TeltaTro.RasterEngine.UI.ViewModels.Utilities;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// Each test gets its own 3 by 2 ASCII grid: lower-left corner 100, 200, cell size 10, and one
    /// nodata cell. It spans X 100 to 130 and Y 200 to 220. Dispose deletes the grid.
    /// </summary>
    public class ImportExportRenderTests : IDisposable
    {
        private readonly string _grid = ToolTestData.WriteGrid("ncols 3\nnrows 2\nxllcorner 100\nyllcorner 200\ncellsize 10\nNODATA_value -9999\n1 2 3\n4 -9999 6\n");
        private readonly ExportViewModel _vm = new ExportViewModel();

        public ImportExportRenderTests()
        {
            // Every test starts with the grid as the export input, so the filter and region
            // defaults are read from it.
            _vm.InputFileUpload.SelectedValue = _grid;
        }

        public void Dispose()
        {
            File.Delete(_grid);
        }

        private List<string> ShownIds()
        {
            return ToolTestData.ShownIds(_vm, new ExportFilter());
        }

        [Fact]
        public void ExportFilterShowsTheTableOptionsForATableOnly()
        {
            // Choice 0 is the default. Choice 1 is read as the table export, which adds the table
            // options.
            var ascii = ShownIds();
            _vm.ExportToOption.SelectedIndex = 1;
            var table = ShownIds();

            Assert.DoesNotContain("Id_Tab_ExportAs", ascii);
            Assert.DoesNotContain("Id_Tab_WriteXYCellCoordinate", ascii);
            Assert.Contains("Id_WriteNullCells", ascii);
            Assert.Contains("Id_ExportCellOriginAt", ascii);
            Assert.DoesNotContain("ID_FieldBandSelect", ascii);
            Assert.Contains("Id_Tab_ExportAs", table);
            Assert.Contains("Id_Tab_WriteXYCellCoordinate", table);
        }

        [Fact]
        public void NullValueCellOriginAndClipRegionFollowTheirChoices()
        {
            // The null cell value only shows once WriteNullCells is on.
            _vm.ExportToOption.SelectedIndex = 1;
            Assert.DoesNotContain("Id_NullCellValue", ShownIds());
            _vm.WriteNullCells = true;
            Assert.Contains("Id_NullCellValue", ShownIds());

            // For a bounding box table, the cell origin setting follows WriteXYCellCoordinate.
            _vm.ExportTabAs = ExportTabAsTypes.BoundingBox;
            _vm.WriteXYCellCoordinate = false;
            Assert.DoesNotContain("Id_ExportCellOriginAt", ShownIds());
            _vm.WriteXYCellCoordinate = true;
            Assert.Contains("Id_ExportCellOriginAt", ShownIds());

            Assert.DoesNotContain("ID_Export_RegionDetails", ShownIds());
            _vm.OutputClipExtentOption.ClipExtentType.SelectedIndex = (int)ClipExtentTypes.Region;
            Assert.Contains("ID_Export_RegionDetails", ShownIds());
            Assert.Contains("ID_Region_MinX", ShownIds());

            _vm.ExportToOption.SelectedIndex = 2;
            // Choice 2 hides every id beginning with "Id_". The check is ordinal, so ids beginning
            // with "ID_" may still show.
            Assert.DoesNotContain(ShownIds(), id => id.StartsWith("Id_", StringComparison.Ordinal));
        }

        [Fact]
        public void ExportHandsTheFormatAndTheClipRegionOfTheInputToTheEngine()
        {
            // The output is written beside the grid as .txt and is deleted in finally, even if an
            // assertion fails.
            var output = Path.ChangeExtension(_grid, ".txt");
            var invalidations = 0;
            // Counts PropertyChanged events named "InValidate" raised during the changes and the
            // run.
            _vm.PropertyChanged += (s, e) => invalidations += e.PropertyName == "InValidate" ? 1 : 0;
            try
            {
                _vm.OutputFileUpload.SelectedValue = output;
                _vm.ExportToOption.SelectedIndex = 1;
                _vm.OutputClipExtentOption.ClipExtentType.SelectedIndex = (int)ClipExtentTypes.Region;

                _vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("Export", run.Tool);
                Assert.Equal(ExportToOption.Tab, run.Settings["ID_ExportTo"]);
                Assert.Equal(ClipExtentTypes.Region, run.Settings["ID_Export_ClipExtentType"]);
                // The region defaults to the input's extent. MinX is 100, and MaxY is 200 + 2 rows
                // × 10 = 220.
                Assert.Equal(100.0, run.Settings["ID_Region_MinX"]);
                Assert.Equal(220.0, run.Settings["ID_Region_MaxY"]);
                Assert.True(File.Exists(output));
                Assert.True(invalidations >= 2);
            }
            finally
            {
                File.Delete(output);
            }
        }

        [Fact]
        public void RenderToFileWritesTheInputToTheChosenImage()
        {
            var vm = new RenderToFileVM();
            // A .png beside the grid. The run's OutputFile must be this same path, and the file
            // must exist afterwards.
            var image = Path.ChangeExtension(_grid, ".png");
            try
            {
                vm.InputRaster.SelectedValue = _grid;
                vm.OutputImage.SelectedValue = image;

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("RenderToFile", run.Tool);
                Assert.Equal(_grid, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(image, run.OutputFile);
                Assert.True(File.Exists(image));
            }
            finally
            {
                File.Delete(image);
            }
        }

        [Fact]
        public void ImportWritesTheChosenAsciiGridToTheChosenRaster()
        {
            var vm = new ImportAsciiViewModel();
            // A .tif beside the grid, deleted in finally. The run's input is the ASCII grid and
            // its output is this path.
            var output = Path.ChangeExtension(_grid, ".tif");
            try
            {
                vm.InputRaster.SelectedValue = _grid;
                vm.OutputRaster.SelectedValue = output;

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("ImportAscii", run.Tool);
                Assert.Equal(_grid, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(output, run.OutputFile);
                Assert.True(File.Exists(output));
            }
            finally
            {
                File.Delete(output);
            }
        }
    }
}
