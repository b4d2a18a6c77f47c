// The classify tool: the interval set-up's filter over its view model, the intervals and classes
// that an input raster gives, the set-up that replaces the intervals, and the run that hands the
// new class table to the engine. Classified's own ClassifiedOptionsFilter is nested in the WPF
// control, so it does not load here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// Two grids are used. _real holds 0.5, 1.5 and 3 with one no-data cell. _classified holds the
    /// classes 1, 2, 2 and 3, and its class names come from a .clr file written beside it.
    /// </summary>
    public class ClassifyTests : IDisposable
    {
        private readonly string _real = ToolTestData.WriteGrid("ncols 2\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n0.5 1.5\n-9999 3\n");
        private readonly string _classified = ToolTestData.WriteGrid("ncols 2\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2\n2 3\n");

        public ClassifyTests()
        {
            // Each line of the .clr file gives a class value, red, green and blue, and the class
            // name; names may contain spaces, as in "Mixed forest".
            File.WriteAllText(Path.ChangeExtension(_classified, ".clr"), "1 0 0 255 Water\n2 0 128 0 Mixed forest\n3 255 255 0 Sand\n");
        }

        public void Dispose()
        {
            File.Delete(_real);
            File.Delete(_classified);
            File.Delete(Path.ChangeExtension(_classified, ".clr"));
        }

        [Fact]
        public void TheIntervalSetUpHidesTheValueOutsideTheIntervalsWhileThoseCellsGetNone()
        {
            var filter = new ClassifiedIntervalSetupFilter();
            var setup = new ClassifiedIntervalsVm();

            // By default, values outside the intervals become null, so the field that defines null
            // class values stays hidden.
            Assert.True(setup.UseNullForUndefined);
            Assert.DoesNotContain("ID_ClassifiedDefineNullClassValues", ToolTestData.ShownIds(setup, filter));
            Assert.Contains("ID_ClassifiedIntervalsValue", ToolTestData.ShownIds(setup, filter));

            // Once that option is turned off, the field is shown.
            setup.UseNullForUndefined = false;
            Assert.Contains("ID_ClassifiedDefineNullClassValues", ToolTestData.ShownIds(setup, filter));
        }

        [Fact]
        public void ARealRasterGivesEqualIntervalsOverItsRangeAndItsValuesAsClasses()
        {
            var vm = new ClassifiedViewModel();
            var changes = new List<string>();
            vm.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

            // Choosing the file loads the raster, its field type, its intervals and its classes.
            vm.InputFileUpload.SelectedValue = _real;

            Assert.Equal(_real, vm.SelectedRaster.FileName);
            Assert.Equal(RasterFieldType.RealPixelField, vm.GridFieldBandInfo.SelectedFieldVm.FieldType);
            Assert.Contains("SelectedRasterChanged", changes);
            var lines = vm.ClassifiedOptions.IntervalLineList;
            // Five equal intervals span 0.5 to 3, each (3 − 0.5) / 5 = 0.5 wide.
            Assert.Equal(5, lines.Count);
            Assert.Equal(0.5m, lines.First().LowerLimit);
            Assert.Equal(3m, lines.Last().UpperLimit);
            // The intervals are contiguous: each upper limit is the next interval's lower limit.
            Assert.Equal(lines.Take(4).Select(l => l.UpperLimit), lines.Skip(1).Select(l => l.LowerLimit));
            // The classes are the distinct cell values; the no-data cell adds none.
            Assert.Equal(new[] { 0.5, 1.5, 3 }, vm.ReClassifiedOptions.DragableSourceList.Select(i => i.ClassValue));

            vm.IntervalType.SelectedIndex = 1;
            // Interval type 1 makes one interval for each distinct value, with equal lower and
            // upper limits.
            Assert.Equal(new[] { 0.5m, 1.5m, 3m }, vm.ClassifiedOptions.IntervalLineList.Select(l => l.LowerLimit));
            Assert.Equal(vm.ClassifiedOptions.IntervalLineList.Select(l => l.LowerLimit), vm.ClassifiedOptions.IntervalLineList.Select(l => l.UpperLimit));
            Assert.Contains("ID_IntervalType", changes);

            // A path with no file behind it clears the raster, the intervals and the classes.
            vm.InputFileUpload.SelectedValue = _real + ".missing";
            Assert.Null(vm.SelectedRaster);
            Assert.Empty(vm.ClassifiedOptions.IntervalLineList);
            Assert.Empty(vm.ReClassifiedOptions.DragableSourceList);
        }

        [Fact]
        public void TheIntervalSetUpReplacesTheIntervalsByTheirNumberOrSize()
        {
            var options = new ClassifiedOptionsVm();
            // Setting the classification data gives the set-up its range, 0 to 10.
            options.ClassificationData = new ClassificationData { InputIntervalMin = 0, InputIntervalMax = 10 };
            var setup = options.IntervalSetupVm;
            Assert.Equal(10m, setup.InputClassIntervalsMaximum);

            setup.InputClassIntervalsValue = 4;
            // A count of 4 gives intervals (10 − 0) / 4 = 2.5 wide. Their new values are numbered
            // 1 to 4.
            Assert.Equal(new[] { 0m, 2.5m, 5m, 7.5m }, options.IntervalLineList.Select(l => l.LowerLimit));
            Assert.Equal(new[] { 1m, 2m, 3m, 4m }, options.IntervalLineList.Select(l => l.NewValue));

            setup.InputClassIntervalsMethod.SelectedIndex = (int)SelectedMethodType.EachIntervalDiff;
            setup.InputClassIntervalsValue = 3;
            // By size, an interval of 3 gives lower limits 0, 3, 6 and 9, and the last interval
            // ends at the maximum, 10, instead of at 12.
            Assert.Equal(new[] { 0m, 3m, 6m, 9m }, options.IntervalLineList.Select(l => l.LowerLimit));
            Assert.Equal(10m, options.IntervalLineList.Last().UpperLimit);

            setup.InputClassIntervalsValue = 0;
            // A value of 0 leaves the four intervals of the previous size in place.
            Assert.Equal(4, options.IntervalLineList.Count);
        }

        [Fact]
        public void TheClassesGroupedIntoNewClassesAreHandedToTheEngineAsTheNewClassTable()
        {
            var output = Path.ChangeExtension(_classified, ".out.asc");
            try
            {
                var vm = new ClassifiedViewModel();
                vm.InputFileUpload.SelectedValue = _classified;
                vm.OutputFileUpload.SelectedValue = output;
                Assert.Equal(RasterFieldType.Classified, vm.GridFieldBandInfo.SelectedFieldVm.FieldType);
                var classes = vm.ReClassifiedOptions.DragableSourceList.ToList();
                Assert.Equal(new[] { "Water", "Mixed forest", "Sand" }, classes.Select(i => i.ItemName));
                Assert.Equal(new[] { 1.0, 2, 3 }, classes.Select(i => i.ClassValue));

                // As dragging the classes into groups does.
                var land = new DragableGroupItemVM { ItemId = "0", ItemName = "Land" };
                var water = new DragableGroupItemVM { ItemId = "1", ItemName = "Water" };
                vm.ReClassifiedOptions.NodeList.Add(land);
                vm.ReClassifiedOptions.NodeList.Add(water);
                // Land takes the classes with values 2 and 3, and Water takes class 1.
                land.Childern.Add(classes[1]);
                land.Childern.Add(classes[2]);
                water.Childern.Add(classes[0]);
                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("Classify", run.Tool);
                Assert.Equal(_classified, run.Settings[RasterProcessing.InputFileKey]);
                var table = (List<ClassTableRecord>)run.Settings["ClassTable"];
                // The groups become new classes numbered in their list order from 1: Land is 1 and
                // Water is 2.
                Assert.Equal(new object[] { 1, "Land" }, table[0].RecordFields.Take(2));
                Assert.Equal(new object[] { 2, "Water" }, table[1].RecordFields.Take(2));
                // Each old class value maps to its group's number: 2 and 3 go to Land (1), and 1
                // goes to Water (2).
                Assert.Equal(new Dictionary<double, int> { { 2, 1 }, { 3, 1 }, { 1, 2 } }, run.Settings["ID_ReClassifiedOptions"]);
                Assert.Null(run.Settings["NullClassValue"]);
                // The input is passed under the input file key, not under its own ID.
                Assert.False(run.Settings.ContainsKey("ID_InputFile"));
            }
            finally
            {
                File.Delete(output);
            }
        }
    }
}
