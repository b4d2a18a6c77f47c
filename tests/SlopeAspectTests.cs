// The slope and aspect tool: SlopeAspectFilter shows the units of the chosen grid type only, and the
// run hands the choice to the engine.
using System.IO;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class SlopeAspectTests
    {
        [Fact]
        public void EachGridTypeShowsItsOwnUnitsAndTheRunCarriesThem()
        {
            var input = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            try
            {
                var vm = new SlopeAspectViewModel();
                vm.InputFileUpload.SelectedValue = input;
                Assert.Contains("ID_SlopeUnit", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));
                Assert.DoesNotContain("ID_Curvature_Type", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));
                Assert.DoesNotContain("ID_FieldBandSelect", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));

                vm.SelectedGridType = GridType.Aspect;
                Assert.DoesNotContain("ID_SlopeUnit", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));
                Assert.DoesNotContain("ID_Curvature_Type", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));

                vm.SelectedGridType = GridType.Curvature;
                vm.CurvatureType = CurvatureType.Plan;
                Assert.DoesNotContain("ID_SlopeUnit", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));
                Assert.Contains("ID_Curvature_Type", ToolTestData.ShownIds(vm, new SlopeAspectFilter()));

                vm.ProcessCommand.Execute(null);
                var run = RasterProcessing.LastRun;
                Assert.Equal("SlopeAspect", run.Tool);
                Assert.Equal(input, run.Settings[RasterProcessing.InputFileKey]);
                Assert.Equal(GridType.Curvature, run.Settings["ID_SlopeAspect_GridType"]);
                Assert.Equal(CurvatureType.Plan, run.Settings["ID_Curvature_Type"]);
            }
            finally
            {
                File.Delete(input);
            }
        }
    }
}
