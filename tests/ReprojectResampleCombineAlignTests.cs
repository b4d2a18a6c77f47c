// The reproject, resample, combine and align tools: ReprojectFilter over ReprojectViewmodel with a
// reprojection run, resampling's cell size and run, a combine run over the rasters chosen, and
// AlignFilter over AlignRasterViewModel, its options and its run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test writes its own temp grid and Dispose
    /// deletes it afterwards.
    /// </summary>
    public class ReprojectResampleCombineAlignTests : IDisposable
    {
        /// <summary>
        /// The cell size of 25 in this header is what the resampling view model is expected to read
        /// back as CellSize.
        /// </summary>
        private readonly string _grid = ToolTestData.WriteGrid("ncols 3\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 25\nNODATA_value -9999\n1 2 3\n4 -9999 6\n");

        public void Dispose()
        {
            File.Delete(_grid);
        }

        [Fact]
        public void ReprojectionRunsInTheCodeOfTheChosenSystemAndResamplingStartsAtTheInputsCellSize()
        {
            var reproject = new ReprojectViewmodel();
            reproject.InputFileUpload.SelectedValue = _grid;
            var shown = ToolTestData.ShownIds(reproject, new ReprojectFilter());
            Assert.Contains("ID_CoordinateSystem", shown);
            Assert.DoesNotContain("ID_FieldBandSelect", shown);

            // The sub projection is chosen after the projection; the run is expected to carry the
            // coordinate system's code string, not the display name chosen here.
            reproject.ReprojectMoreOption.ProjectionModes.SelectedValue = "Universal Transverse Mercator (WGS 84)";
            reproject.ReprojectMoreOption.SubProjectionModes.SelectedValue = "UTM Zone 33 North (WGS 84)";
            reproject.ProcessCommand.Execute(null);
            Assert.Equal("Reproject", RasterProcessing.LastRun.Tool);
            Assert.Equal("EPSG:32633", RasterProcessing.LastRun.Settings["ID_CoordinateSystem"]);

            var resample = new ReSampleViewModel();
            resample.InputFileUpload.SelectedValue = _grid;
            // Choosing the input alone sets CellSize to the 25 in the grid's header.
            Assert.Equal(25.0, resample.CellSize);
        }

        [Fact]
        public void CombineRunsOnTheRastersChosenInTheirOrder()
        {
            // The second grid (SmallGrid, cell size 10) and the output path are both deleted in
            // finally; File.Delete does not throw for a path that was never written.
            var second = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            var output = Path.ChangeExtension(_grid, ".combined.asc");
            try
            {
                var vm = new CombineViewModel();
                // Assigning SelectedValue twice adds each raster in turn rather than replacing the
                // first, so the run lists both in the order chosen.
                vm.InputRaster.SelectedValue = _grid;
                vm.InputRaster.SelectedValue = second;
                vm.OutputRaster.SelectedValue = output;

                vm.ProcessCommand.Execute(null);
                Assert.Equal("Combine", RasterProcessing.LastRun.Tool);
                Assert.Equal(new[] { _grid, second }, (string[])RasterProcessing.LastRun.Settings["ID_Combine_Rasters"]);
                // The first raster in the list is also handed over under the shared input file
                // key.
                Assert.Equal(_grid, RasterProcessing.LastRun.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(output, RasterProcessing.LastRun.OutputFile);

                // Removing the first entry from GridsToMerge leaves only the second, which then
                // also becomes the input file.
                vm.MultiGridSelector.GridsToMerge.RemoveAt(0);
                vm.ProcessCommand.Execute(null);
                Assert.Equal(new[] { second }, (string[])RasterProcessing.LastRun.Settings["ID_Combine_Rasters"]);
                Assert.Equal(second, RasterProcessing.LastRun.Settings[RasterProcessing.InputFileKey]);
            }
            finally
            {
                File.Delete(second);
                File.Delete(output);
            }
        }

        [Fact]
        public void AlignFilterShowsTheCellSizeWhenOverriddenAndNullInterpolationForAnInputThatTakesIt()
        {
            var vm = new AlignRasterViewModel();
            var changes = new List<string>();
            vm.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            var shown = ToolTestData.ShownIds(vm, new AlignFilter());
            // With no input and the cell size not overridden, neither the cell size nor the null
            // interpolation modes show.
            Assert.DoesNotContain("ID_Align_CellSizeX", shown);
            Assert.DoesNotContain("ID_InterpolationNullModes", shown);

            vm.InputFileUpload.SelectedValue = _grid;
            vm.PrimaryRaster = _grid;
            vm.MoreOptions.OverrideCellSize = true;

            shown = ToolTestData.ShownIds(vm, new AlignFilter());
            Assert.Contains("ID_Align_CellSizeX", shown);
            Assert.Contains("ID_Align_CellSizeY", shown);
            Assert.Contains("ID_InterpolationNullModes", shown);
            Assert.DoesNotContain("ID_PrimaryRaster_Fields", shown);
            // By this point the view model is expected to have raised InValidate three times in
            // all.
            Assert.Equal(3, changes.Count(c => c == "InValidate"));
        }

        [Fact]
        public void ResamplingRunsAtTheChosenCellSize()
        {
            var vm = new ReSampleViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            // The chosen 50 replaces the 25 read from the input, and the run holds it as the
            // double 50.0.
            vm.CellSize = 50;

            vm.ProcessCommand.Execute(null);

            var run = RasterProcessing.LastRun;
            Assert.Equal("Resample", run.Tool);
            Assert.Equal(_grid, run.Settings[RasterProcessing.InputFileKey]);
            Assert.Equal(50.0, run.Settings["ID_Resample_CellSize"]);
        }

        [Fact]
        public void AligningRunsOnThePrimaryRasterWithTheOverriddenCellSize()
        {
            var vm = new AlignRasterViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            vm.PrimaryRaster = _grid;
            // The integer cell sizes 5 and 8 set below reach the run as the doubles 5.0 and 8.0,
            // together with the override flag.
            vm.MoreOptions.OverrideCellSize = true;
            vm.MoreOptions.CellSizeX = 5;
            vm.MoreOptions.CellSizeY = 8;

            vm.ProcessCommand.Execute(null);

            var run = RasterProcessing.LastRun;
            Assert.Equal("Align", run.Tool);
            Assert.Equal(_grid, run.Settings["ID_Align_PrimaryRaster"]);
            Assert.Equal(true, run.Settings["ID_Align_OverrideCellSize"]);
            Assert.Equal(5.0, run.Settings["ID_Align_CellSizeX"]);
            Assert.Equal(8.0, run.Settings["ID_Align_CellSizeY"]);
        }
    }
}
