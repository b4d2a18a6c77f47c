// The slope and aspect tool: SlopeAspectFilter shows the units of the chosen grid type only, and the
// run hands the choice to the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            var input = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".asc");
            File.WriteAllText(input, "ncols 2\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2\n3 4\n");
            try
            {
                var vm = new SlopeAspectViewModel();
                vm.InputFileUpload.SelectedValue = input;
                Func<IEnumerable<string>> shownIds = () => PropertyItemReader.ReadCategories(vm, new SlopeAspectFilter(), null)
                    .SelectMany(c => c.Children).Cast<PropertyDescriptorGridItem>().Select(i => i.PropertyId);

                Assert.Contains("ID_SlopeUnit", shownIds());
                Assert.DoesNotContain("ID_Curvature_Type", shownIds());
                Assert.DoesNotContain("ID_FieldBandSelect", shownIds());

                vm.SelectedGridType = GridType.Aspect;
                Assert.DoesNotContain("ID_SlopeUnit", shownIds());
                Assert.DoesNotContain("ID_Curvature_Type", shownIds());

                vm.SelectedGridType = GridType.Curvature;
                vm.CurvatureType = CurvatureType.Plan;
                Assert.DoesNotContain("ID_SlopeUnit", shownIds());
                Assert.Contains("ID_Curvature_Type", shownIds());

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
