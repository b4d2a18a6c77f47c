// The slope and aspect tool: SlopeAspectFilter shows the units of the chosen grid type only, and the
// run makes that grid type.
using System.IO;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.Engine;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class SlopeAspectTests
    {
        [Fact]
        public void EachGridTypeShowsItsOwnUnitsOnly()
        {
            // The temp grid is deleted in finally even if an assertion fails.
            var input = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            try
            {
                var vm = new SlopeAspectViewModel();
                vm.InputFileUpload.SelectedValue = input;
                // The default grid type shows the slope unit only, and the field band choice stays
                // hidden for this input.
                var shown = ToolTestData.ShownIds(vm, new SlopeAspectFilter());
                Assert.Contains("ID_SlopeUnit", shown);
                Assert.DoesNotContain("ID_Curvature_Type", shown);
                Assert.DoesNotContain("ID_FieldBandSelect", shown);

                // For Aspect neither the slope unit nor the curvature type shows.
                vm.SelectedGridType = GridType.Aspect;
                shown = ToolTestData.ShownIds(vm, new SlopeAspectFilter());
                Assert.DoesNotContain("ID_SlopeUnit", shown);
                Assert.DoesNotContain("ID_Curvature_Type", shown);

                // For Curvature only the curvature type shows.
                vm.SelectedGridType = GridType.Curvature;
                shown = ToolTestData.ShownIds(vm, new SlopeAspectFilter());
                Assert.DoesNotContain("ID_SlopeUnit", shown);
                Assert.Contains("ID_Curvature_Type", shown);
            }
            finally
            {
                File.Delete(input);
            }
        }

        [Fact]
        public void TheRunMakesTheChosenGridTypeFromTheInput()
        {
            var input = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            try
            {
                var vm = new SlopeAspectViewModel { SelectedGridType = GridType.Curvature, CurvatureType = CurvatureType.Plan };
                // The input is set through RecentInputFileUpload, yet the run still carries it
                // under the shared input file key.
                vm.RecentInputFileUpload.SelectedValue = input;

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("SlopeAspect", run.Tool);
                Assert.Equal(input, run.Settings[RasterProcessing.InputFileKey]);
                // The grid type and the curvature type reach the run as enum values.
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
