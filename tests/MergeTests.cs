// The merge tool: MergeOptionsFilter over MergeViewModel and its options, a merge run reaching the
// engine with the rasters in order, and the primary raster that the list keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class MergeTests : IDisposable
    {
        private readonly string _first = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
        /// <summary>
        /// The second grid is 2 by 2 with 10-unit cells starting at x = 30, so it covers x 30 to 50
        /// and holds the values 7 to 10.
        /// </summary>
        private readonly string _second = ToolTestData.WriteGrid("ncols 2\nnrows 2\nxllcorner 30\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n7 8\n9 10\n");

        public void Dispose()
        {
            File.Delete(_first);
            File.Delete(_second);
        }

        [Fact]
        public void MergeOptionsFilterFollowsTheRegionTypeAndEditingThePrimaryRaster()
        {
            var vm = new MergeViewModel();
            // With default settings the output selector is shown, and the rectangle region, the
            // merge-output display and the multi-resolution method are hidden.
            var shown = ToolTestData.ShownIds(vm, new MergeOptionsFilter());
            Assert.DoesNotContain("ID_Merge_RectangleRegion", shown);
            Assert.DoesNotContain("ID_Merge_DisplayMergeOutput", shown);
            Assert.DoesNotContain("ID_MultiResolutionMode_Method", shown);
            Assert.Contains("ID_Merge_OutputSelector", shown);

            // Region type index 1 shows the rectangle region, and turning on IsMRTOutput shows the
            // multi-resolution method.
            vm.MergeRegionTypesVm.SelectedIndex = 1;
            vm.MergeGridMoreOptions.IsMRTOutput = true;
            shown = ToolTestData.ShownIds(vm, new MergeOptionsFilter());
            Assert.Contains("ID_Merge_RectangleRegion", shown);
            Assert.Contains("ID_MultiResolutionMode_Method", shown);

            // Editing the primary raster overrides both settings above: every row in the list
            // below is hidden, and the merge-output display appears instead.
            vm.EditPrimaryRaster = true;
            shown = ToolTestData.ShownIds(vm, new MergeOptionsFilter());
            Assert.Contains("ID_Merge_DisplayMergeOutput", shown);
            foreach (var id in new[] { "ID_Merge_RectangleRegion", "ID_Merge_RegionType", "ID_Merge_Operators", "ID_Merge_OutputSelector", "ID_Merge_AddOffset", "ID_IsMRTOutPut_Method", "ID_MultiResolutionMode_Method" })
            {
                Assert.DoesNotContain(id, shown);
            }
        }

        [Fact]
        public void ProcessMergesTheRastersInOrderFromThePrimaryOne()
        {
            var output = Path.ChangeExtension(_first, ".merged.asc");
            try
            {
                var vm = new MergeViewModel();
                vm.InputFileUpload.SelectedValue = _first;
                // Each value set on InputFileUpload adds a raster to the merge list, in the order
                // it is set, so _first comes first here.
                vm.InputFileUpload.SelectedValue = _second;
                vm.MergeRegionTypesVm.SelectedIndex = 1;
                // Operator index 3 must reach the engine as "Merge_Operator_Maximum", and region
                // index 1 as RegionArea.Rectangle.
                vm.MergeOperators.SelectedIndex = 3;
                vm.OutputFileUpload.SelectedValue = output;

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("Merge", run.Tool);
                Assert.Equal(new[] { _first, _second }, (string[])run.Settings["ID_Merge_GridsToMerge"]);
                // The primary raster, _first, is also passed to the engine as the tool's input
                // file.
                Assert.Equal(_first, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(RegionArea.Rectangle, run.Settings["ID_Merge_RegionType"]);
                Assert.Equal(30.0, run.Settings["ID_Region_MaxX"]);
                Assert.Equal("Merge_Operator_Maximum", run.Settings["ID_Merge_Operators"]);
                Assert.Equal(output, run.OutputFile);

                // When the primary raster is edited, the run writes to _first rather than to the
                // output file chosen above.
                vm.EditPrimaryRaster = true;
                vm.ProcessCommand.Execute(null);
                Assert.Equal(_first, RasterProcessing.LastRun.OutputFile);
            }
            finally
            {
                File.Delete(output);
            }
        }

        [Fact]
        public void TheFirstRasterLeftBecomesPrimaryWhenThePrimaryIsRemoved()
        {
            var grids = new MultiGridSelectVM();
            grids.GridsToMerge.Add(new MergeGridItem { GridFileName = "a.asc" });
            grids.GridsToMerge.Add(new MergeGridItem { GridFileName = "b.asc" });
            grids.GridsToMerge.Add(new MergeGridItem { GridFileName = "c.asc" });
            // Moving a to the end gives b, c, a, and index 2 then marks a as the primary raster.
            grids.GridsToMerge.Move(0, 2);
            grids.SetPrimaryGridIndex(2);

            // Removing the primary a leaves b, c; b is the first one left, so it becomes primary
            // at index 0.
            grids.GridsToMerge.RemoveAt(2);

            Assert.Equal(new[] { true, false }, grids.GridsToMerge.Select(g => g.IsPrimary));
            Assert.Equal(0, grids.PrimaryGridIndex);
            grids.GridsToMerge.Clear();
            // An empty list has no primary, which PrimaryGridIndex reports as -1.
            Assert.Equal(-1, grids.PrimaryGridIndex);
        }

        [Fact]
        public void ClearingTheInputAddsNoRasterToMerge()
        {
            var vm = new MergeViewModel();
            vm.InputFileUpload.SelectedValue = _first;
            // Setting the input to null must not add an entry, so only _first reaches the engine.
            vm.InputFileUpload.SelectedValue = null;

            vm.ProcessCommand.Execute(null);

            Assert.Equal(new[] { _first }, (string[])RasterProcessing.LastRun.Settings["ID_Merge_GridsToMerge"]);
        }

        [Fact]
        public void ARowDeletedAboveThePrimaryLeavesTheRowsToDrag()
        {
            var vm = new MergeViewModel();
            var grids = vm.MultiGridSelector.GridsToMerge;
            vm.InputFileUpload.SelectedValue = _first;
            vm.InputFileUpload.SelectedValue = _second;
            grids.Add(new MergeGridItem { GridFileName = "c.asc" });

            // As the view drops a dragged row: the primary one read at PrimaryGridIndex, and its index after the move.
            Action<int, int> drop = (from, to) =>
            {
                var primary = grids[vm.MultiGridSelector.PrimaryGridIndex];
                grids.Move(from, to);
                vm.MultiGridSelector.PrimaryGridIndex = grids.IndexOf(primary);
            };
            // With _first as primary, moving it to the end gives _second, c, _first and sets the
            // primary index to 2.
            drop(0, 2);
            // Deleting _second leaves c, _first; the next drop reads grids[PrimaryGridIndex], so
            // the test relies on that index having moved to 1 and still being in range.
            grids.Remove(grids[0]); // the Delete key on the first row
            // Dragging _first back to the top gives _first, c, the order the engine must receive.
            drop(1, 0);
            vm.ProcessCommand.Execute(null);

            Assert.Equal(new[] { _first, "c.asc" }, (string[])RasterProcessing.LastRun.Settings["ID_Merge_GridsToMerge"]);
        }

        [Fact]
        public void TheNewPrimaryRasterNotifiesItsCheckBox()
        {
            var grids = new MultiGridSelectVM();
            grids.GridsToMerge.Add(new MergeGridItem { GridFileName = "a.asc" });
            grids.GridsToMerge.Add(new MergeGridItem { GridFileName = "b.asc" });
            var changes = new List<string>();
            grids.GridsToMerge[1].PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            // Removing a makes b primary, and b must raise exactly one change, for IsPrimary, so a
            // check box bound to it updates.
            grids.GridsToMerge.RemoveAt(0);

            Assert.Equal(new[] { "IsPrimary" }, changes);
        }
    }
}
