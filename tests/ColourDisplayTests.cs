// The colour and display tools: the transform filter over a channel's transform, the histograms and
// cut-offs of the colour tool, its user-defined breaks and bin colours, and the ribbon's popups.
using System;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Rendering;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// The colour tools read the grid's histogram. Tests that need a second raster write one with
    /// values 1 to 12 and delete it themselves.
    /// </summary>
    public class ColourDisplayTests : IDisposable
    {
        // Five cells with data, 1 to 6.
        private readonly string _grid = ToolTestData.WriteGrid(ToolTestData.SmallGrid);

        public void Dispose()
        {
            File.Delete(_grid);
        }

        private static string[] ShownIds(TransformColorVm vm)
        {
            // The IDs are sorted so that the expected arrays do not depend on the filter's order.
            return ToolTestData.ShownIds(vm, new TransformSettingCustomFilter()).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void TheTransformFilterShowsTheBandPassLimitsOnlyWhileItIsAppliedAndNoBandPassForUserBreaks()
        {
            var vm = new TransformColorVm();
            // By default, only the transform and the band-pass switch are shown.
            Assert.Equal(new[] { "ID_RGB_DataTransform", "ID_RGB_IsBandPassApplied" }, ShownIds(vm));

            vm.IsBandPassApplied = true;
            // Applying the band pass adds its limits, its cut-off type and the transparency
            // switch.
            Assert.Equal(new[] { "ID_RGB_BandpassLimits", "ID_RGB_CutOffType", "ID_RGB_DataTransform", "ID_RGB_IsBandPassApplied", "ID_RGB_IsLimitTransparent" }, ShownIds(vm));

            vm.RGBDataTransforms.SelectedIndex = (int)DataTransform.UserDefined;
            // User-defined breaks hide every band-pass setting, including the switch, even while
            // the band pass is applied.
            Assert.Equal(new[] { "ID_RGB_DataTransform" }, ShownIds(vm));
        }

        [Fact]
        public void TheRgbToolDrawsEachChannelsHistogramOfTheGridAndItsCutOffsSpanIt()
        {
            var vm = new RGBColorVm(_grid);

            var series = vm.HistogramVm.DataSeriesCollection;
            // There is one series for each channel, named by its stroke colour.
            Assert.Equal(new[] { "Red", "Green", "Blue" }, series.Select(s => s.Stroke));
            Assert.All(series, s => Assert.Equal(ColorHistogramVm.BinCount, s.Points.Count));
            // Each of the five data cells lands in a bin of its own, so each non-empty bin counts
            // 1.
            Assert.All(series, s => Assert.Equal(new[] { 1.0, 1, 1, 1, 1 }, s.Points.Where(p => p.Y > 0).Select(p => p.Y)));
            // The range 1 to 6 is 5 wide, so each bin is 5 / BinCount wide. The first point sits
            // at the middle of its bin: 1 + 2.5 / BinCount.
            Assert.Equal(1 + (2.5 / ColorHistogramVm.BinCount), series[0].Points[0].X, 9);
            Assert.Equal(1, vm.HistogramVm.MaxFrequency);
            Assert.Equal(1, vm.HistogramVm.FrequencyLimit);
            var limits = vm.IndividualTransformSettings.GreenChannelSettings.BandpassLimits;
            // The cut-offs start at the full range, 1 to 6, for both bounds and values.
            Assert.Equal(new[] { 1.0, 6, 1, 6 }, new[] { limits.Min, limits.Max, limits.LowerValue, limits.UpperValue });
            Assert.Single(vm.RGBDisplayModes.ItemSource);
        }

        [Fact]
        public void EachChannelsTransformAndRangeReachTheRunAsItsOwn()
        {
            var vm = new RGBColorVm(_grid);
            var red = vm.IndividualTransformSettings.RedChannelSettings;
            // Red alone gets the logarithmic transform and the band pass, so its settings must
            // reach the run separately from the other channels.
            red.RGBDataTransforms.SelectedIndex = (int)DataTransform.Logarithmic;
            red.IsBandPassApplied = true;
            var other = ToolTestData.WriteGrid();
            try
            {
                // Another raster's histograms (1 to 12), drawn since, are not red's range when a
                // new cut-off type resets it.
                new RGBColorVm(other);
                // Switching to type 1 and back to 0 resets red's range. It must come from red's
                // own histogram (1 to 6), not from the later raster's (1 to 12).
                red.BreakCutOffType.SelectedIndex = 1;
                red.BreakCutOffType.SelectedIndex = 0;
                vm.ProcessCommand.Execute(null);
            }
            finally
            {
                File.Delete(other);
            }

            var settings = RasterProcessing.LastRun.Settings;
            // Each channel's settings are keyed by the channel ID, a dot, and the setting's ID.
            Assert.Equal((int)DataTransform.Logarithmic, ((KeyValueSelectorVm<string, int>)settings["ID_RedChannelSettings.ID_RGB_DataTransform"]).SelectedValue.Value);
            Assert.Equal(true, settings["ID_RedChannelSettings.ID_RGB_IsBandPassApplied"]);
            var limits = (BandpassCutOff)settings["ID_RedChannelSettings.ID_RGB_BandpassLimits"];
            Assert.Equal(new[] { 1.0, 6 }, new[] { limits.Min, limits.Max });
        }

        [Fact]
        public void AChannelsCutOffsConvertOverItsOwnHistogramWhateverWasReadSinceAndReachTheRun()
        {
            var vm = new RGBColorVm(_grid);
            var red = vm.IndividualTransformSettings.RedChannelSettings;
            red.IsBandPassApplied = true;
            // On red's range of 1 to 6, a lower value of 3.5 is (3.5 − 1) / 5 = 50% of the way up.
            red.BandpassLimits.LowerValue = 3.5;
            var other = ToolTestData.WriteGrid();
            try
            {
                // Another raster's histograms (1 to 12), read since, are not red's (1 to 6).
                new RGBColorVm(other);
                red.BreakCutOffType.SelectedIndex = 1;
                vm.ProcessCommand.Execute(null);
                var limits = (BandpassCutOff)RasterProcessing.LastRun.Settings["ID_RedChannelSettings.ID_RGB_BandpassLimits"];
                // As percentages, the cut-offs 3.5 and 6 are 50 and 100.
                Assert.Equal(new[] { 50.0, 100 }, new[] { limits.LowerValue, limits.UpperValue });

                red.BreakCutOffType.SelectedIndex = 0;
                // The run's settings hold the same cut-off object that the tool changes. Switching
                // back to values converts it in place to 3.5 and 6, over red's own histogram.
                Assert.Equal(new[] { 3.5, 6 }, new[] { limits.LowerValue, limits.UpperValue });
            }
            finally
            {
                File.Delete(other);
            }
        }

        [Fact]
        public void ANewCutOffTypeConvertsTheCutOffsOverTheHistogram()
        {
            var transform = new RGBColorVm(_grid).AllChannelTransformSettings;
            var limits = transform.BandpassLimits;

            transform.BreakCutOffType.SelectedIndex = 1;
            // Type 1 is percentage, so the bounds become 0 to 100.
            Assert.Equal(BreakType.Percentage, limits.BandPassCutOffType);
            Assert.Equal(new[] { 0.0, 100, 0, 100 }, new[] { limits.Min, limits.Max, limits.LowerValue, limits.UpperValue });

            limits.LowerValue = 50;
            transform.BreakCutOffType.SelectedIndex = 0;
            // Going back to values, 50% of 1 to 6 is 1 + 0.5 × 5 = 3.5.
            Assert.Equal(new[] { 1.0, 6, 3.5, 6 }, new[] { limits.Min, limits.Max, limits.LowerValue, limits.UpperValue });
        }

        [Fact]
        public void UserDefinedBreaksSpanTheCutOffsCountTheirCellsAndFollowTheCutOffType()
        {
            var vm = new ColorTableViewModel(_grid);
            var breaks = vm.HistogramVm.UserDefinedBreakIntervals;

            vm.DataTransformVm.SelectedIndex = (int)DataTransform.UserDefined;
            // The user-defined transform starts with five breaks at the upper ends of 1-wide
            // intervals over 1 to 6.
            Assert.Equal(new[] { 2.0, 3, 4, 5, 6 }, vm.Breaks);
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5 }, breaks.Select(b => b.MinIntervalValue));
            // The counts follow the cells in each interval, so an interval with no cells counts 0.
            // One cell out of five is 20%.
            Assert.Equal(new ulong[] { 1, 1, 1, 0, 1 }, breaks.Select(b => b.Count));
            Assert.Equal(20, breaks[0].Percent, 9);
            // The break colours run from black at the first break to white at the last.
            Assert.Equal("#FF000000", breaks[0].Color);
            Assert.Equal("#FFFFFFFF", breaks[4].Color);

            // Adding a break at 4.5 makes six intervals.
            vm.HistogramVm.AddValueToBreakTable(4.5);
            Assert.Equal(6, vm.Intervals);
            vm.UserDefinedBreakCutOffType.SelectedIndex = 1;
            // As percentages of 1 to 6, each break b becomes (b − 1) / 5 × 100; for 4.5 that is
            // 3.5 / 5 × 100 = 70.
            Assert.Equal(new[] { 20.0, 40, 60, 70, 80, 100 }, vm.Breaks.Select(b => Math.Round(b, 9)));
            // The lower cut-off becomes 0% as well.
            Assert.Equal(0, vm.BandpassCutOffLowerLimit);
        }

        [Fact]
        public void ABreakColourPickedReachesTheColorRun()
        {
            var vm = new ColorTableViewModel(_grid);
            vm.DataTransformVm.SelectedIndex = (int)DataTransform.UserDefined;
            // The picker edits the break passed to it, here the second.
            vm.HistogramVm.ShowColorPicker(vm.HistogramVm.UserDefinedBreakIntervals[1]);
            vm.HistogramVm.ColorPickerBreak.Color = "#FFFF0000";

            vm.ProcessCommand.Execute(null);
            var colors = (string[])RasterProcessing.LastRun.Settings["BreakColors"];
            Assert.Equal("#FFFF0000", colors[1]);
            // There is one colour for each of the five breaks, in break order.
            Assert.Equal(5, colors.Length);
        }

        [Fact]
        public void ABinTakesTheColourOfItsPlaceBetweenTheAppliedCutOffsAndBeyondThemCanBeTransparent()
        {
            // The three-colour lookup is spread over the range 1 to 6: the lowest value takes the
            // first colour, the middle value the second, and the highest the third.
            var vm = new ColorTableViewModel(_grid) { ColorLookupTable = new ColorLookup { Colors = new uint[] { 0xFFFF0000, 0xFF00FF00, 0xFF0000FF } } };
            Func<double, string> color = value => vm.HistogramVm.GetColorForBinPoint(HistogramPointsManager.GetBinPointForValue(value));
            Assert.Equal(new[] { "#FFFF0000", "#FF00FF00", "#FF0000FF" }, new[] { color(1), color(3.5), color(6) });

            vm.BandpassCutOffLowerLimit = 2;
            vm.BandpassCutOffUpperLimit = 4;
            vm.IsBandPassApplied = true;
            // With cut-offs at 2 and 4, the colours spread over that span: 3 is its middle, and
            // values beyond it take the end colours.
            Assert.Equal(new[] { "#FFFF0000", "#FF00FF00", "#FF0000FF" }, new[] { color(1), color(3), color(6) });

            vm.IsLimitTransparent = true;
            // With transparent limits, values outside the cut-offs get fully transparent black
            // instead.
            Assert.Equal(new[] { "#00000000", "#FF00FF00", "#00000000" }, new[] { color(1), color(3), color(6) });
        }

        [Fact]
        public void TheColourPopupPreviewsUntilItOpensAgainAndOpensTheToolForTheRaster()
        {
            var active = new ColorLookup { Colors = new uint[] { 0xFF000000 } };
            var vm = new ColorViewModel(_grid, RenderStyleType.SingleBandColor, active);

            // The popup previews the requested table and stretch without changing the active ones.
            vm.OnRequestColorLookupTableChange(new ColorLookup());
            vm.OnSelectColorStretchType(vm.ColorStretchInfoList[2]);
            Assert.NotSame(active, vm.ShownColorTable);
            Assert.Same(vm.ColorStretchInfoList[2], vm.ShownColorStretch);
            // Toggle drops the preview and shows the active table and the first stretch again.
            vm.ColorChangeCommand.Execute(ColorChangeType.Toggle);
            Assert.Same(active, vm.ShownColorTable);
            Assert.Same(vm.ColorStretchInfoList[0], vm.ShownColorStretch);

            // The colour tool is registered on the mediator singleton with the active table.
            vm.ColorToolCommand.Execute(null);
            var tool = Assert.IsType<ColorTableViewModel>(ColorMediator.Instance.AdvancedColorViewModel);
            Assert.Same(active, tool.ColorLookupTable);
            // It is unregistered so that later tests find no tool left behind.
            ColorMediator.Instance.UnRegisterAdvancedColorViewModel();
        }

        [Fact]
        public void AStretchChosenInThePopupIsTheTransformOfTheToolThatAdvancedMakesAndOfItsRun()
        {
            var vm = new ColorViewModel(_grid, RenderStyleType.SingleBandColor, null);
            // Stretch 2 in the engine's list is the logarithmic one.
            vm.SelectColorStretchCommand.Execute(vm.ColorStretchInfoList[2]);
            vm.ColorToolCommand.Execute(null);
            var tool = ColorMediator.Instance.AdvancedColorViewModel;
            ColorMediator.Instance.UnRegisterAdvancedColorViewModel();

            tool.ProcessCommand.Execute(null);
            Assert.Equal("Color", RasterProcessing.LastRun.Tool);
            // The tool made by the command keeps the chosen stretch as its transform, and its run
            // carries it.
            var transform = (KeyValueSelectorVm<string, int>)RasterProcessing.LastRun.Settings["ID_ColorToolDataTransform"];
            Assert.Equal((int)DataTransform.Logarithmic, transform.SelectedValue.Value);
        }

        [Fact]
        public void DisplaySettingsPreviewATemplateAndGoBackToTheRenderedOne()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "b.xml"), "<template />");
                File.WriteAllText(Path.Combine(folder, "a.xml"), "<template />");
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
                var vm = new DisplaySettingsViewModel(folder);
                // Only .xml files become templates, named without their extension and sorted,
                // whatever their write order.
                Assert.Equal(new[] { "a", "b" }, vm.Templates.Select(t => t.TemplateName));

                vm.RenderSelectedTemplate.Execute("a");
                vm.PreRenderSelectedTemplate.Execute("b");
                // A preview sets the applied template without replacing the one that was rendered.
                Assert.Equal("b", vm.AppliedTemplate);
                vm.ResetToOriginalColorSettings();
                // Resetting goes back to the template that was last rendered.
                Assert.Equal("a", vm.AppliedTemplate);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheTemporalPlayerStepsRoundTheRastersAndAsksTheToolToShowEachOne()
        {
            var vm = new TemporalRenderViewModel(new[] { "a.asc", "b.asc", "c.asc" });
            var invalidated = 0;
            vm.PropertyChanged += (s, e) => invalidated += e.PropertyName == "InValidate" ? 1 : 0;

            vm.AnimationPlayer.PreviousCommand.Execute(null);
            // Stepping back from the first raster wraps round to the last.
            Assert.Equal("c.asc", vm.CurrentRaster);
            vm.AnimationPlayer.NextCommand.Execute(null);
            Assert.Equal("a.asc", vm.CurrentRaster);
            // Each step, including a wrap in either direction, raises InValidate once.
            Assert.Equal(2, invalidated);
        }
    }
}
