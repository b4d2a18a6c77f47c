// The clip tool: ClipFilter over ClipViewModel for each region type, a clip run reaching the engine
// with the rectangle chosen, and the region taken from the host's selection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// The grid has 3 columns and 2 rows of 10-unit cells from (100, 200), so its extent is 100 to
    /// 130 by 200 to 220.
    /// </summary>
    public class ClipTests : IDisposable
    {
        private readonly string _grid = ToolTestData.WriteGrid("ncols 3\nnrows 2\nxllcorner 100\nyllcorner 200\ncellsize 10\nNODATA_value -9999\n1 2 3\n4 -9999 6\n");

        public void Dispose()
        {
            File.Delete(_grid);
        }

        [Fact]
        public void ClipFilterShowsTheSettingsOfTheChosenRegionType()
        {
            var vm = new ClipViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            var changes = new List<string>();
            vm.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // These are the settings that belong to one region type or another; the loop compares
            // only these and leaves the always-present ones aside.
            var regionIds = new[] { "ID_ClipRectangleRegion", "ID_ClipPolygonRegion", "ID_Clip_SecondaryGrid", "ID_Clip_FieldBandSelectSecondaryGrid" };
            var expected = new Dictionary<string, string[]>
            {
                { "Clip_Rect", new[] { "ID_ClipRectangleRegion" } },
                { "Clip_Regn", new[] { "ID_ClipPolygonRegion" } },
                { "Clip_MapExtent", new[] { "ID_ClipRectangleRegion" } },
                { "Clip_Grid", new[] { "ID_Clip_SecondaryGrid" } }
            };

            // The list is copied before the loop, so the loop does not enumerate the source while
            // a selection is being made.
            foreach (var type in vm.ClipRegionTypesVm.ItemSource.ToList())
            {
                vm.ClipRegionTypesVm.SelectedValue = type;
                var shown = ToolTestData.ShownIds(vm, new ClipFilter());

                Assert.Equal(expected[type.Key], shown.Intersect(regionIds));
                Assert.Contains("ID_Clip_RegionType", shown);
                // The stand-in's grids have one field with one band: nothing to choose.
                Assert.DoesNotContain("ID_FieldBandSelect", shown);
            }

            // Four types are chosen in turn, yet three changes of the selected region type are
            // expected.
            Assert.Equal(3, changes.Count(c => c == "SelectedRegionType"));
        }

        [Fact]
        public void ProcessClipsTheInputToTheRectangleOnTheEngine()
        {
            var output = Path.ChangeExtension(_grid, ".clip.asc");
            try
            {
                var vm = new ClipViewModel();
                vm.InputFileUpload.SelectedValue = _grid;
                var rectangle = vm.ClipRectangleRegionVm;
                // The rectangle starts at the grid's extent: 100 + 3 × 10 = 130 and 200 + 2 × 10 =
                // 220.
                Assert.Equal(new[] { 100.0, 200.0, 130.0, 220.0 }, new[] { rectangle.MinX, rectangle.MinY, rectangle.MaxX, rectangle.MaxY });
                // A maximum X of 120 keeps only the first two columns.
                rectangle.MaxX = 120;
                vm.OutputFileUpload.SelectedValue = output;

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("Clip", run.Tool);
                Assert.Equal(_grid, run.Settings[RasterProcessing.InputFileKey]);
                // The region type goes by its key, and the rectangle's bounds go as doubles.
                Assert.Equal("Clip_Rect", run.Settings["ID_Clip_RegionType"]);
                Assert.Equal(100.0, run.Settings["ID_Region_MinX"]);
                Assert.Equal(120.0, run.Settings["ID_Region_MaxX"]);
                Assert.Equal(output, run.OutputFile);
            }
            finally
            {
                File.Delete(output);
            }
        }

        [Fact]
        public void TheRegionToClipByIsTheHostsSelectionWhileThereIsOne()
        {
            var vm = new ClipViewModel();
            // This selects the polygon region type, which is the one that takes a table.
            vm.ClipRegionTypesVm.SelectedIndex = 1;
            try
            {
                MiMapBasicUtility.SelectedRegionTable = "parcels.tab";
                vm.SetPolygonFile();
                MiMapBasicUtility.SelectedRegionTable = null;
                // With nothing selected, the second call leaves the table taken from the first
                // call in place.
                vm.SetPolygonFile();

                Assert.Equal("parcels.tab", vm.ClipPolygonRegion);
            }
            finally
            {
                // The host's selection is static, so it is cleared even when an assertion fails,
                // before other tests read it.
                MiMapBasicUtility.SelectedRegionTable = null;
            }
        }
    }
}
