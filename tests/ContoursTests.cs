// The contour tool: its filter over the real view model as the grid reads it, the interval list
// laid over the raster's value range at a spacing or a count, processing with valid and invalid
// intervals, a classified grid contoured at its classes, and what the interval setup stores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test and disposes it afterwards, so every
    /// test reads its own copy of the grid, and the file is deleted even when an assertion fails.
    /// </summary>
    public class ContoursTests : IDisposable
    {
        /// <summary>
        /// The grid has 3 columns and 2 rows at cell size 10 from origin (0,0), so its extent is 30
        /// by 20. Its values run from 0 to 10 in steps of 2. The region and interval assertions
        /// below are derived from these figures.
        /// </summary>
        private readonly string _grid = ToolTestData.WriteGrid("ncols 3\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n0 2 4\n6 8 10\n");

        public void Dispose()
        {
            File.Delete(_grid);
        }

        /// <summary>
        /// Setting SelectedValue is what makes the view model read the grid. The interval list and
        /// the region details asserted below are only expected once this assignment has run.
        /// </summary>
        private ContoursViewModel ContoursOnGrid()
        {
            var vm = new ContoursViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            return vm;
        }

        /// <summary>
        /// On a fresh view model the min-area, row-count and region-detail options stay hidden and
        /// only the region-area choice shows. They appear together only after the contour type, the
        /// sub-region flag and the region choice have all been changed.
        /// </summary>
        [Fact]
        public void TheOptionsFollowTheContourTypeTheSubRegionsAndTheRegion()
        {
            var vm = ContoursOnGrid();
            var shown = ToolTestData.ShownIds(vm, new ContourCustomFilter());
            Assert.DoesNotContain("ID_Contour_UseMinArea", shown);
            Assert.DoesNotContain("ID_Contour_MinArea", shown);
            Assert.DoesNotContain("ID_Contour_rows", shown);
            Assert.DoesNotContain("ID_Contour_RegionDetails", shown);
            Assert.Contains("ID_Contour_RegionArea", shown);

            vm.ContourType = ContourType.ContourOnWholeGrid;
            vm.ContourMoreOption.BreakIntoSubRegion = true;
            vm.ContourMoreOption.ContourRegionArea.SelectedIndex = 1;
            shown = ToolTestData.ShownIds(vm, new ContourCustomFilter());

            Assert.Contains("ID_Contour_UseMinArea", shown);
            Assert.Contains("ID_Contour_MinArea", shown);
            Assert.Contains("ID_Contour_rows", shown);
            Assert.Contains("ID_Contour_Cols", shown);
            Assert.Contains("ID_Contour_RegionDetails", shown);
            var region = vm.ContourMoreOption.ContourRegionDetails;
            // The expected region is the grid's full extent: MinX and MinY come from the
            // lower-left corner (0,0), MaxX is 3 columns × 10 = 30 and MaxY is 2 rows × 10 = 20.
            Assert.Equal(new[] { 0.0, 0, 30, 20 }, new[] { region.MinX, region.MinY, region.MaxX, region.MaxY });
        }

        /// <summary>
        /// IsClassifiedGrid is set by hand here, with no colour file present, so the test checks
        /// the filter's reaction to the flag alone. The method, type and interval list give way to
        /// the classified options.
        /// </summary>
        [Fact]
        public void AClassifiedGridSwapsTheIntervalOptionsForItsClasses()
        {
            var vm = ContoursOnGrid();
            var intervalIds = new[] { "ID_ContourMethod", "ID_ContourType", "ID_IntervalList" };

            var shown = ToolTestData.ShownIds(vm, new ContourCustomFilter());
            Assert.False(vm.IsClassifiedGrid);
            Assert.All(intervalIds, id => Assert.Contains(id, shown));
            Assert.DoesNotContain("ID_ClassifiedContourOptions", shown);
            Assert.DoesNotContain("ID_FieldBandSelect", shown);

            vm.IsClassifiedGrid = true;
            shown = ToolTestData.ShownIds(vm, new ContourCustomFilter());
            Assert.All(intervalIds, id => Assert.DoesNotContain(id, shown));
            Assert.DoesNotContain("ID_Contour_UseMinArea", shown);
            Assert.Contains("ID_ClassifiedContourOptions", shown);
        }

        [Fact]
        public void TheIntervalsAreLaidOverTheRastersRangeAtASpacingOrACount()
        {
            var vm = ContoursOnGrid();
            // The lambda re-reads IntervalItems on every call, so each assertion sees the list as
            // ResetIntervalsFromGivenCount has just rebuilt it.
            Func<double[][]> intervals = () => vm.ContourMoreOption.IntervalItems.Select(i => new[] { i.LineValue, i.RangeValueHigh }).ToArray();
            Assert.Equal(0, vm.ContourModel.IntervalMinValue);
            Assert.Equal(10, vm.ContourModel.IntervalMaxValue);
            Assert.Equal(10, vm.IntervalList.IntervalCount);
            // The range 0 to 10 at the default count of 10 gives unit intervals, and the last runs
            // from 9 to 10.
            Assert.Equal(new[] { 9.0, 10 }, intervals().Last());

            vm.ContourModel.Spacing = 3;
            vm.ResetIntervalsFromGivenCount();
            // A spacing of 3 over 0 to 10 gives lines at 0, 3, 6 and 9. The last interval is cut
            // at the maximum, so it runs from 9 to 10 rather than to 12. The resulting count of 4
            // is written back to IntervalValue as an unsigned value.
            Assert.Equal(new[] { new[] { 0.0, 3 }, new[] { 3.0, 6 }, new[] { 6.0, 9 }, new[] { 9.0, 10 } }, intervals());
            Assert.Equal(4u, vm.ContourModel.IntervalValue);

            vm.ContourMethod = ContourMethods.DefineCustom;
            vm.ContourModel.IntervalTypeSelectedIndex = (int)IntervalType.SpecifyContOnContSpacing;
            vm.ContourModel.IntervalValue = 5;
            // With the custom method and IntervalValue 5, the range of 10 is split into 5
            // intervals. That gives lines at 0, 2, 4, 6 and 8, the last high value of 10, and a
            // Spacing written back as 2.
            vm.ResetIntervalsFromGivenCount();
            Assert.Equal(new[] { 0.0, 2, 4, 6, 8 }, intervals().Select(i => i[0]));
            Assert.Equal(10, intervals().Last()[1]);
            Assert.Equal(2, vm.ContourModel.Spacing);
        }

        [Fact]
        public void ProcessHandsTheLevelsToTheEngineAndReportsAnIntervalWhoseLimitsAreReversed()
        {
            var vm = ContoursOnGrid();
            vm.ContourMoreOption.ContourRegionArea.SelectedIndex = 2;
            var messages = new List<MessageUIEventArgs>();
            vm.RequestMessageDisplay += (s, e) => messages.Add((MessageUIEventArgs)e);

            vm.ProcessCommand.Execute(null);
            var run = RasterProcessing.LastRun;
            Assert.Equal("Contours", run.Tool);
            // The levels sent to the engine are the LineValue of each default interval, 0 through
            // 9. The range maximum 10 is only a RangeValueHigh and is not included.
            Assert.Equal(Enumerable.Range(0, 10).Select(v => (double)v), (double[])run.Settings["ContourLevels"]);
            Assert.Equal(2, run.Settings["ID_Contour_RegionArea"]);
            Assert.Equal(ContourType.Continuous, run.Settings["ID_ContourType"]);
            Assert.Empty(messages);

            // Interval 3 runs from 3 to 4. Setting its high value to 2, below its line value of 3,
            // is expected to mark it invalid.
            vm.ContourMoreOption.IntervalItems[3].RangeValueHigh = 2;
            Assert.False(vm.ContourMoreOption.IntervalItems[3].IsIntervalLineValid);
            vm.ProcessCommand.Execute(null);
            // Assert.Same proves that the invalid list stopped the second run before the engine,
            // since LastRun still holds the first run. Exactly one error message is expected
            // instead.
            Assert.Same(run, RasterProcessing.LastRun);
            Assert.Equal(MessageBoxUIImage.Error, messages.Single().Image);
        }

        [Fact]
        public void AClassifiedGridIsContouredAtItsClasses()
        {
            // This 2 by 2 grid holds the classes 1, 2, 5 and 2. The colour file beside it shares
            // its base name and gives one line per class: the value, three colour components and a
            // name.
            var classified = ToolTestData.WriteGrid("ncols 2\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2\n5 2\n");
            File.WriteAllText(Path.ChangeExtension(classified, ".clr"), "1 0 0 255 Water\n2 0 128 0 Forest\n5 255 255 0 Sand\n");
            try
            {
                var vm = new ContoursViewModel();
                vm.InputFileUpload.SelectedValue = classified;

                // Here the classified state comes from reading the grid and its colour file, not
                // from setting the flag. The class names are listed in the colour file's order.
                Assert.True(vm.IsClassifiedGrid);
                Assert.Equal(new[] { "Water", "Forest", "Sand" }, vm.ClassifiedContourOptions.IntervalLineList.Select(l => l.NewClassName));
                vm.ProcessCommand.Execute(null);
                // The levels are the distinct class values 1, 2 and 5, so the repeated 2 in the
                // grid yields a single level.
                Assert.Equal(new[] { 1.0, 2, 5 }, (double[])RasterProcessing.LastRun.Settings["ContourLevels"]);
            }
            finally
            {
                // Both the grid and its colour file are removed in the finally block, because this
                // grid is not the one that Dispose deletes.
                File.Delete(classified);
                File.Delete(Path.ChangeExtension(classified, ".clr"));
            }
        }

        [Fact]
        public void TheRunTakesTheMajorIntervalsStylesAndSourceColoursThatTheIntervalSetupStored()
        {
            var vm = ContoursOnGrid();
            // As the interval setup's OK stores them.
            vm.ContourModel.CreateMajorIntervalStore = true;
            // Setting the store properties directly makes the run's settings depend only on the
            // stored values, without the interval setup itself.
            vm.ContourModel.MajorIntervalAfterStore = 3;
            vm.ContourModel.UseClrFromSrcGridStore = true;

            vm.ProcessCommand.Execute(null);
            var settings = RasterProcessing.LastRun.Settings;
            Assert.Equal(true, settings["ID_Contour_CreateMajorInterval"]);
            Assert.Equal(3, settings["ID_Contour_MajorIntervalStep"]);
            // Assert.Same requires the run to receive the stored style objects themselves, not
            // equal copies.
            Assert.Same(vm.ContourModel.IntervalStyleStore, settings["ID_ContourIntervalStyle"]);
            Assert.Same(vm.ContourModel.MajorIntervalStyleStore, settings["ID_ContourMajorIntervalStyle"]);
            Assert.Equal(true, settings["ID_Contour_UseColorFromSrcGrid"]);
        }
    }
}
