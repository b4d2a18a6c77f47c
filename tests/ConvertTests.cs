// The convert tool: ConvertFilter over ConvertViewModel, the advanced output settings, edited as
// the advanced panel edits them, reaching the engine, and the batch input, run file by file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// Each test gets a fresh grid file through xUnit's per-test instance, and Dispose deletes it.
    /// </summary>
    public class ConvertTests : IDisposable
    {
        /// <summary>
        /// The grid holds values from 1 to 300 and one NODATA cell. The tests expect
        /// ShortPixelField as the default output field type for this input.
        /// </summary>
        private readonly string _grid = ToolTestData.WriteGrid("ncols 3\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2 3\n4 -9999 300\n");

        public void Dispose()
        {
            File.Delete(_grid);
        }

        [Fact]
        public void ConvertFilterOffersTheOutputFieldTypeOnceTheInputIsRead()
        {
            var vm = new ConvertViewModel();
            // Before any input is read the output field type is hidden. It appears only after a
            // grid is selected.
            Assert.DoesNotContain("ID_Convert_OutputFieldType", ToolTestData.ShownIds(vm, new ConvertFilter()));

            vm.InputFileUpload.SelectedValue = _grid;

            var shown = ToolTestData.ShownIds(vm, new ConvertFilter());
            Assert.Contains("ID_Convert_OutputFieldType", shown);
            Assert.Contains("ID_Convert_AdvancedSettings", shown);
            Assert.DoesNotContain("ID_FieldBandSelect", shown);
            Assert.Equal(RasterFieldType.ShortPixelField, vm.OutputFieldType);
        }

        [Fact]
        public void AdvancedOutputSettingsReachTheEngineUntilTheInputChanges()
        {
            var vm = new ConvertViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            var changes = new List<string>();
            // Recording every PropertyChanged name lets the next step check that the flag set on
            // the view model is raised as a change.
            vm.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            vm.OpenAdvSettingPanel = true;
            Assert.True(vm.RasterOutputSelector.OpenAdvSettingPanel);
            Assert.Contains("OpenAdvSettingPanel", changes);

            // InitSuggestedRaster fills SuggestedRaster_Info. The panel is built on that same
            // object, and the assertions expect the panel's cell size and field type to appear in
            // the next run's settings. The grid's cell size of 10 shows through first.
            vm.InitSuggestedRaster();
            var panel = new OutputSettingAdvViewModel { SuggestedRaster_Info = vm.SuggestedRaster_Info };
            Assert.Equal(10.0, panel.CellSize);
            panel.CellSize = 5;
            panel.FieldType = RasterFieldType.RealPixelField;
            vm.ProcessCommand.Execute(null);

            var run = RasterProcessing.LastRun;
            Assert.Equal("Convert", run.Tool);
            Assert.Equal(5.0, run.Settings["ID_OutputAdv_CellSize"]);
            Assert.Equal(RasterFieldType.RealPixelField, run.Settings["ID_Convert_OutputFieldType"]);

            // Clearing the input and choosing it again discards the advanced settings. The next
            // run has no cell size key and falls back to ShortPixelField.
            vm.InputFileUpload.SelectedValue = null;
            vm.InputFileUpload.SelectedValue = _grid;
            vm.ProcessCommand.Execute(null);
            Assert.False(RasterProcessing.LastRun.Settings.ContainsKey("ID_OutputAdv_CellSize"));
            Assert.Equal(RasterFieldType.ShortPixelField, RasterProcessing.LastRun.Settings["ID_Convert_OutputFieldType"]);
        }

        [Fact]
        public void ProcessRunsConvertOnEachFileOfTheBatchOrOnTheInputWhenItIsEmpty()
        {
            var second = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            var output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".asc");
            var vm = new ConvertViewModel();
            // The browser answer returns two paths at once, which the batch input takes as two
            // selected rasters.
            vm.RequestFileBrowser += (s, e) => ((FileUIEventArgs)e).RequestedPaths = new[] { _grid, second };
            vm.OutputFileUpload.SelectedValue = output;
            vm.MultiInputFileUpload.InputFileUpload.BrowseCommand.Execute(null);

            // RasterProcessing records runs across all tests through a static list, so only runs
            // added after this count belong to this batch.
            var before = RasterProcessing.Runs.Count;
            vm.ProcessCommand.Execute(null);
            var runs = RasterProcessing.Runs.Skip(before).ToList();
            Assert.Equal(new[] { _grid, second }, runs.Select(r => r.Settings[RasterProcessing.InputFileKey]));
            // Each batch output takes the shared output name with its 1-based position appended
            // after "_", following the order of the input files.
            Assert.Equal(new[] { output.AppendSuffixToFileName("1", "_"), output.AppendSuffixToFileName("2", "_") }, runs.Select(r => Path.GetFileName(r.OutputFile)));
            Assert.All(runs, r => Assert.True(File.Exists(r.OutputFile)));

            // ToList copies the selection, so removing files does not change the collection being
            // enumerated.
            foreach (var raster in vm.MultiInputFileUpload.RasterInputSelector.SelectedRasters.ToList())
            {
                vm.MultiInputFileUpload.RemoveFileCommand.Execute(raster);
            }

            // With the batch emptied, Process falls back to the single input: exactly one run,
            // using the output path unchanged without a suffix.
            vm.InputFileUpload.SelectedValue = second;
            before = RasterProcessing.Runs.Count;
            vm.ProcessCommand.Execute(null);
            Assert.Equal(before + 1, RasterProcessing.Runs.Count);
            Assert.Equal(second, RasterProcessing.LastRun.Settings[RasterProcessing.InputFileKey]);
            Assert.Equal(output, RasterProcessing.LastRun.OutputFile);
            // This deletes the batch outputs, the second grid and the plain output. The first grid
            // is left to Dispose.
            foreach (var file in runs.Select(r => r.OutputFile).Concat(new[] { second, output }))
            {
                File.Delete(file);
            }
        }
    }
}
