// The slope and aspect tool: SlopeAspectFilter shows the units of the chosen grid type only.
using System.IO;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class SlopeAspectTests
    {
        [Fact]
        public void EachGridTypeShowsItsOwnUnitsOnly()
        {
            var input = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            try
            {
                var vm = new SlopeAspectViewModel();
                vm.InputFileUpload.SelectedValue = input;
                var shown = ToolTestData.ShownIds(vm, new SlopeAspectFilter());
                Assert.Contains("ID_SlopeUnit", shown);
                Assert.DoesNotContain("ID_Curvature_Type", shown);
                Assert.DoesNotContain("ID_FieldBandSelect", shown);

                vm.SelectedGridType = GridType.Aspect;
                shown = ToolTestData.ShownIds(vm, new SlopeAspectFilter());
                Assert.DoesNotContain("ID_SlopeUnit", shown);
                Assert.DoesNotContain("ID_Curvature_Type", shown);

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
    }
}
