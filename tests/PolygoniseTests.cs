// The polygonise tool: its filter over the real view model as the grid reads it, and its interval
// setup's filter with the intervals that follow the setup's method; the levels a run by intervals gets.
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.Engine;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class PolygoniseTests
    {
        [Fact]
        public void TheMethodShowsTheIntervalListAndTheColoursFromTheSource()
        {
            var vm = new PolygoniseViewModel();
            var invalidated = 0;
            // Only InValidate notifications are counted; the two method changes below must raise
            // exactly two of them.
            vm.PropertyChanged += (s, e) => invalidated += e.PropertyName == "InValidate" ? 1 : 0;
            var colourIds = new[] { "ID_Polygonise_PickColorFromSource", "ID_Polygonise_PickOutlineFromSource" };

            var shown = ToolTestData.ShownIds(vm, new PolygoniseFilter());
            Assert.DoesNotContain("ID_Polygonize_IntervalList", shown);
            Assert.All(colourIds, id => Assert.Contains(id, shown));

            // Method index 1 hides the colour-from-source rows, and the interval list stays
            // hidden.
            vm.PolygonisationMethod.SelectedIndex = 1;
            shown = ToolTestData.ShownIds(vm, new PolygoniseFilter());
            Assert.DoesNotContain("ID_Polygonize_IntervalList", shown);
            Assert.All(colourIds, id => Assert.DoesNotContain(id, shown));

            // Method index 2 is the only method of the three that shows the interval list, and it
            // also brings the colour rows back.
            vm.PolygonisationMethod.SelectedIndex = 2;
            shown = ToolTestData.ShownIds(vm, new PolygoniseFilter());
            Assert.Contains("ID_Polygonize_IntervalList", shown);
            Assert.All(colourIds, id => Assert.Contains(id, shown));
            Assert.Equal(2, invalidated);
        }

        [Fact]
        public void TheIntervalSetupShowsACountOrASpacingAndTheIntervalsFollowIt()
        {
            // A 2 by 2 grid with values 10, 20 and 30 and one null cell, so the interval range
            // runs from 10 to 30.
            var grid = ToolTestData.WriteGrid("ncols 2\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 1\nNODATA_value -9999\n10 20\n30 -9999\n");
            try
            {
                var vm = new PolygoniseViewModel();
                vm.InputFileUpload.SelectedValue = grid;
                var settings = vm.PolygonizeIntervalVM;
                var shown = ToolTestData.ShownIds(settings, new PolygonizeIntervalSetupCustomFilter());
                Assert.Contains("ID_PolygonizeInterval", shown);
                Assert.DoesNotContain("ID_PolygonizeSpacing", shown);
                // By default the setup asks for a count, and the count starts at 10.
                Assert.Equal(10, vm.IntervalList.IntervalCount);

                settings.IntervalMethod.SelectedIndex = 1;
                vm.PolygonizeModel.Spacing = 8;
                // Setting a spacing does not rebuild the intervals on its own; CalculateIntervals
                // is called explicitly before the list is checked.
                vm.CalculateIntervals();
                shown = ToolTestData.ShownIds(settings, new PolygonizeIntervalSetupCustomFilter());
                Assert.DoesNotContain("ID_PolygonizeInterval", shown);
                Assert.Contains("ID_PolygonizeSpacing", shown);
                // From the minimum 10 in steps of 8 the levels are 10, 18 and 26; the next step,
                // 34, would pass the maximum, so the last range is closed at 30.
                Assert.Equal(new[] { 10.0, 18, 26 }, vm.IntervalList.IntervalItems.Select(i => i.LineValue));
                Assert.Equal(30, vm.IntervalList.IntervalItems.Last().RangeValueHigh);
            }
            finally
            {
                File.Delete(grid);
            }
        }

        [Fact]
        public void ByIntervalsTheRunGetsTheIntervalLevels()
        {
            var grid = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            try
            {
                var vm = new PolygoniseViewModel();
                vm.InputFileUpload.SelectedValue = grid;
                vm.ProcessCommand.Execute(null);
                // With the default method the engine receives 0 as the method, and no levels are
                // sent.
                Assert.Equal(0, RasterProcessing.LastRun.Settings["ID_Polygonise_Method"]);
                Assert.False(RasterProcessing.LastRun.Settings.ContainsKey("PolygonLevels"));

                vm.PolygonisationMethod.SelectedIndex = 2;
                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("Polygonise", run.Tool);
                // Method index 2 reaches the engine as 99, and the levels sent are the interval
                // list's line values in order.
                Assert.Equal(99, run.Settings["ID_Polygonise_Method"]);
                Assert.Equal(vm.IntervalList.IntervalItems.Select(i => i.LineValue), (double[])run.Settings["PolygonLevels"]);
                Assert.Equal(1.0, ((double[])run.Settings["PolygonLevels"])[0]);
            }
            finally
            {
                File.Delete(grid);
            }
        }
    }
}
