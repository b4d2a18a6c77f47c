// Point, line and region inspection: the point filter, and the values read from a grid at the map
// objects of a vector table open in the host; the cell values captured at map locations.
using System;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls.Analysis;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// xUnit runs the test classes in one collection one at a time, so these tests never touch the
    /// shared MiUtility.Instance.TableList while another test of the collection is changing it.
    /// </summary>
    [Collection("Host state")]
    public class InspectTests : IDisposable
    {
        /// <summary>
        /// A fresh grid file is written for each test, because xUnit builds a new instance of this
        /// class per test; Dispose deletes it.
        /// </summary>
        private readonly string _grid = ToolTestData.WriteGrid();
        /// <summary>
        /// The table gets a random GUID name, so it cannot clash with any other table in the shared
        /// list when VectorFiles is later selected by name.
        /// </summary>
        private readonly MiTable _table = new MiTable { Name = Guid.NewGuid().ToString() };

        public InspectTests()
        {
            // The table is registered in the host list in the constructor and removed in Dispose,
            // so each test starts with exactly one table of its own.
            MiUtility.Instance.TableList.Add(_table);
        }

        public void Dispose()
        {
            MiUtility.Instance.TableList.Remove(_table);
            File.Delete(_grid);
        }

        /// <summary>
        /// Each element of objects is one map object given as its vertices: one pair is a point,
        /// two or more pairs make a line or a region. The order of steps matters: the objects are
        /// set first, then the grid is chosen, then SetPolygonFile refreshes the vector list so the
        /// table is in it, and selecting the table last is what starts the inspection that the
        /// callers assert on straight away.
        /// </summary>
        private void Inspect(InspectViewModelBase vm, params double[][][] objects)
        {
            _table.Objects = objects;
            vm.InputFileUpload.SelectedValue = _grid;
            vm.SetPolygonFile(vm.VectorFiles);
            vm.VectorFiles.SelectedValue = _table.Name;
        }

        [Fact]
        public void PointInspectFilterShowsTheOutputFileOnlyForAnOutputTable()
        {
            var vm = new PointInspectViewModel();

            Assert.DoesNotContain("PointInsp_OutputSelector", ToolTestData.ShownIds(vm, new PointInspectFilter()));

            vm.ColumnsListVm.CreateOutputTab = true;
            Assert.Contains("PointInsp_OutputSelector", ToolTestData.ShownIds(vm, new PointInspectFilter()));
        }

        [Fact]
        public void PointInspectionReadsEachPointsValueOrWhyItHasNone()
        {
            var vm = new PointInspectViewModel();
            var invalidated = 0;
            // Counts only InValidate notifications; any other property change adds 0.
            vm.PropertyChanged += (sender, e) => invalidated += e.PropertyName == "InValidate" ? 1 : 0;

            // Four single-point objects, checked in order: (5,25) and (35,5) fall on cells with
            // values 1 and 12, (15,15) falls on the grid's null cell, and (45,5) lies outside the
            // raster.
            Inspect(vm, new[] { new[] { 5.0, 25 } }, new[] { new[] { 35.0, 5 } }, new[] { new[] { 15.0, 15 } }, new[] { new[] { 45.0, 5 } });

            var points = vm.InspectedPoints.Points;
            Assert.Equal(new[] { 5.0, 35, 15, 45 }, points.Select(p => p.X));
            Assert.Equal(new[] { PointStatus.Valid, PointStatus.Valid, PointStatus.NullCell, PointStatus.OutsideRaster }, points.Select(p => p.PointStatus).ToArray());
            // Only the first two points have values to compare, because the null-cell and outside
            // points have no valid value.
            Assert.Equal(new[] { 1.0, 12 }, points.Take(2).Select(p => p.Value));
            Assert.True(invalidated > 0);
        }

        [Fact]
        public void AnUnreadableInputIsReportedAndLeavesNoValues()
        {
            var vm = new PointInspectViewModel();
            Inspect(vm, new[] { new[] { 5.0, 25 } });
            string message = null;
            // The handler is attached only after the first inspection, so the captured message can
            // only come from the change of input below.
            vm.RequestMessageDisplay += (sender, e) => message = ((MessageUIEventArgs)e).Message;

            // The grid path with a suffix names a file that does not exist, so the read fails; the
            // test expects a message and an empty point list instead of the values read before.
            vm.InputFileUpload.SelectedValue = _grid + ".missing";

            Assert.NotNull(message);
            Assert.Empty(vm.InspectedPoints.Points);
        }

        [Fact]
        public void LineInspectionReadsValuesAlongEachLine()
        {
            var vm = new LineInspectViewModel();

            // Down the first column and along the southern row: one value per cell size.
            Inspect(vm, new[] { new[] { 5.0, 25 }, new[] { 5.0, 5 }, new[] { 25.0, 5 } });
            // X is the distance along the line, one sample every 10 units: the 20-unit leg down
            // the column and the 20-unit leg along the row give samples at 0, 10, 20, 30 and 40.
            Assert.Equal(new[] { 0.0, 10, 20, 30, 40 }, vm.Samples.Select(s => s.X));
            Assert.Equal(new[] { 1.0, 5, 9, 10, 11 }, vm.Samples.Select(s => s.Y));
            // The mean of 1, 5, 9, 10 and 11 is 36 / 5 = 7.2, checked to 10 decimal places.
            Assert.Equal(7.2, vm.Statistics.Mean, 10);

            vm.LineInspectOptions.SpecifySampleCount = true;
            vm.LineInspectOptions.SampleCount = 3;
            // With three samples spread over the 40-unit line they fall at 0, 20 and 40, which
            // keeps the values 1, 9 and 11 and drops the two in between.
            Assert.Equal(new[] { 1.0, 9, 11 }, vm.Samples.Select(s => s.Y));

            // Across the null cell.
            _table.Objects = new[] { new[] { new[] { 15.0, 25 }, new[] { 15.0, 5 } } };
            vm.SetPolygonFile(vm.VectorFiles);
            // The vertical line at x = 15 crosses three cells, one of them null, so two valid
            // values are counted; the median is taken over those two alone.
            Assert.Equal(2, vm.Statistics.Count);
            Assert.Equal(1, vm.Statistics.NullCount);
            Assert.Equal(6.0, vm.Statistics.Median);
        }

        [Fact]
        public void RegionInspectionReadsTheCellsWhoseCentreIsInside()
        {
            var vm = new RegionInspectViewModel();

            // A square from (0,0) to (20,20) holds four cell centres, (5,5), (15,5), (5,15) and
            // (15,15); the last is the null cell, and the other three hold 5, 9 and 10, so Sum is
            // 24, Minimum 5 and Median 9.
            Inspect(vm, new[] { new[] { 0.0, 0 }, new[] { 20.0, 0 }, new[] { 20.0, 20 }, new[] { 0.0, 20 } });

            Assert.Equal(3, vm.Statistics.Count);
            Assert.Equal(1, vm.Statistics.NullCount);
            Assert.Equal(24.0, vm.Statistics.Sum);
            Assert.Equal(5.0, vm.Statistics.Minimum);
            Assert.Equal(9.0, vm.Statistics.Median);
        }

        [Fact]
        public void ACaptureShowsEachRastersValueThereAndIsSavedAsCsv()
        {
            var vm = new CellValueViewModel();
            vm.InputFile.CombinedRasterList.Add(new RasterViewModel(_grid));
            var shown = 0;
            // Counts one notification per capture that refreshes the data grid; two captures must
            // give exactly 2.
            vm.PropertyChanged += (sender, e) => shown += e.PropertyName == "CapturedValuesDataGrid" ? 1 : 0;
            // The CSV file is created empty first and deleted in the finally block whatever the
            // asserts do.
            var csv = ToolTestData.WriteFile(".csv", string.Empty);
            try
            {
                vm.CaptureCellValues(35, 5);
                // (35,5) holds 12, and (15,15) is the null cell, which is written to the CSV as an
                // empty field.
                vm.CaptureCellValues(15, 15);
                vm.SaveDataTableToCSV(csv);

                Assert.Equal(2, shown);
                // The expected lines are built with the current culture's list separator, so the
                // test holds under cultures that separate with something other than a comma.
                var separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                Assert.Equal(new[] { string.Join(separator, "X", "Y", Path.GetFileName(_grid)), string.Join(separator, 35, 5, 12), string.Join(separator, 15, 15, string.Empty) }, File.ReadAllLines(csv));
            }
            finally
            {
                File.Delete(csv);
            }
        }
    }
}
