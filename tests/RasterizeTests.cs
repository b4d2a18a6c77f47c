// The rasterize tool: RasterizeOptionsFilter over RasterizeViewModel and its options for each
// foreground value type, and a rasterize run handing the engine the vector table.
using System.Collections.Generic;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class RasterizeTests
    {
        [Fact]
        public void RasterizeOptionsFilterShowsTheSettingsOfTheForegroundValueType()
        {
            var vm = new RasterizeViewModel();
            var changes = new List<string>();
            vm.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // These four ids are the items that depend on the foreground value type; intersecting
            // the shown ids with this list drops every other item, so each comparison checks only
            // these ids, in the order ShownIds yields them.
            var valueIds = new[] { "ID_Rasterize_OverlayValue", "ID_Rasterize_ClassField", "ID_Rasterize_CellValueAssignment", "ID_Rasterize_Columns" };
            // Aspatial maps to an empty array, so none of the four value ids may show for it.
            var expected = new Dictionary<RasterizeForegroundValueType, string[]>
            {
                { RasterizeForegroundValueType.VectorFieldValue, new[] { "ID_Rasterize_OverlayValue" } },
                { RasterizeForegroundValueType.LabelTableField, new[] { "ID_Rasterize_ClassField", "ID_Rasterize_CellValueAssignment", "ID_Rasterize_Columns" } },
                { RasterizeForegroundValueType.Aspatial, new string[0] }
            };

            foreach (var type in expected.Keys)
            {
                vm.OverlayValueType = type;
                Assert.Equal(expected[type], ToolTestData.ShownIds(vm, new RasterizeOptionsFilter()).Intersect(valueIds));
            }

            // Over the three assignments in the loop, the view model is expected to raise
            // ResetOutputGridTypeOptionToNumeric exactly twice.
            Assert.Equal(2, changes.Count(c => c == "ResetOutputGridTypeOptionToNumeric"));

            // LabelTableField is set again so that the cell value assignment and background option
            // can show before the options below change.
            vm.OverlayValueType = RasterizeForegroundValueType.LabelTableField;
            var options = vm.MoreRasterizeOptions;
            Assert.Contains("ID_Rasterize_BackgroundOption", ToolTestData.ShownIds(vm, new RasterizeOptionsFilter()));
            Assert.DoesNotContain("ID_ClipDataBound", ToolTestData.ShownIds(vm, new RasterizeOptionsFilter()));
            // Choosing output grid type index 1 and turning on clipping is expected to hide the
            // cell value assignment and background option, show the clip bound, and raise the
            // ShowCellAssignment and ClipDataBound notifications checked at the end.
            options.OutputGridTypeOption.SelectedIndex = 1;
            options.ClipDataOption = true;

            var shown = ToolTestData.ShownIds(vm, new RasterizeOptionsFilter());
            Assert.DoesNotContain("ID_Rasterize_CellValueAssignment", shown);
            Assert.DoesNotContain("ID_Rasterize_BackgroundOption", shown);
            Assert.Contains("ID_ClipDataBound", shown);
            Assert.Contains("ShowCellAssignment", changes);
            Assert.Contains("ClipDataBound", changes);
        }

        [Fact]
        public void ProcessHandsTheEngineTheVectorTableAndTheOutputGridType()
        {
            var vm = new RasterizeViewModel();
            vm.InputFileUpload.SelectedValue = "roads.tab";
            vm.OverlayValueType = RasterizeForegroundValueType.VectorFieldValue;
            vm.OverlayValue = "Speed";
            var messages = 0;
            vm.RequestMessageDisplay += (s, e) => messages++;

            vm.ProcessCommand.Execute(null);

            var run = RasterProcessing.LastRun;
            Assert.Equal("Rasterize", run.Tool);
            Assert.Equal("roads.tab", run.Settings["ID_Rasterize_VectorTable"]);
            // The chosen file reaches the engine under ID_Rasterize_VectorTable and not under the
            // shared input file key.
            Assert.False(run.Settings.ContainsKey(RasterProcessing.InputFileKey));
            Assert.Equal("Speed", run.Settings["ID_Rasterize_OverlayValue"]);
            // No output grid type is set in this test, so RealPixelField is the type the run takes
            // by default.
            Assert.Equal(RasterFieldType.RealPixelField, run.Settings["ID_Rasterize_OutputGridType"]);
            // A count of zero means the run raised no message with these settings.
            Assert.Equal(0, messages);
        }
    }
}
