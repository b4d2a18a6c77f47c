// The viewshed: its filter over the single and multiple point options, and the observer and output
// type that a run hands the engine.
using System.IO;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// These tests change the static host lists MiUtility.Instance.TableList and
    /// MiMapBasicUtility.SelectedObjects; xUnit does not run tests of one collection in parallel,
    /// so no other test in the collection sees those lists mid-change.
    /// </summary>
    [Collection("Host state")]
    public class ViewshedTests
    {
        [Fact]
        public void SinglePointOptionsShowWhatTheirSwitchesTurnOn()
        {
            var vm = new ViewShedViewmodel();
            var options = vm.ViewShedSinglePointMoreOptions;

            // With the default single point origin, only the point entry shows; the tab file and
            // every sweep, smoothing and classification item stay hidden.
            var ids = ToolTestData.ShownIds(vm, new ViewshedOptionsFilter());

            Assert.Contains("ID_ViewShed_PointXy", ids);
            Assert.DoesNotContain("ID_ViewShed_TabFile", ids);
            Assert.DoesNotContain("ID_FieldBandSelect", ids);
            Assert.DoesNotContain("ID_ViewShedOptions_SweepAzimuth", ids);
            Assert.DoesNotContain("ID_ViewShedOptions_SweepAngle", ids);
            Assert.DoesNotContain("ID_ViewShedOptions_FilterWidth", ids);
            Assert.DoesNotContain("ID_ViewShedOptions_Classification", ids);

            // Turning on the sweep angle shows its azimuth and angle, but the classified output
            // alone does not show the classification.
            options.ViewShedSinglePointUseSweepAngle = true;
            options.ViewShedSinglePointOutputClassifiedRaster = true;
            ids = ToolTestData.ShownIds(vm, new ViewshedOptionsFilter());
            Assert.Contains("ID_ViewShedOptions_SweepAzimuth", ids);
            Assert.Contains("ID_ViewShedOptions_SweepAngle", ids);
            Assert.DoesNotContain("ID_ViewShedOptions_Classification", ids);

            // With smoothing also on, the filter width shows and so does the classification, which
            // needs both switches.
            options.ViewShedSinglePointSmoothing = true;
            ids = ToolTestData.ShownIds(vm, new ViewshedOptionsFilter());
            Assert.Contains("ID_ViewShedOptions_FilterWidth", ids);
            Assert.Contains("ID_ViewShedOptions_Classification", ids);
        }

        [Fact]
        public void MultiplePointsSmoothOrCountTheObserversButNotBoth()
        {
            var vm = new ViewShedViewmodel();
            var options = vm.ViewShedMultiPointsMoreOptions;
            // A table holding one point (5, 5) is in the host's list only while the origin
            // switches to multiple points (index 1); it is still offered after its removal, so the
            // tab file list is the one taken at the switch.
            var table = new MiTable { Name = "Observers opened after the tool", Objects = new[] { new[] { new[] { 5.0, 5 } } } };
            MiUtility.Instance.TableList.Add(table);
            vm.ViewShedOrigin.SelectedIndex = 1;
            MiUtility.Instance.TableList.Remove(table);
            Assert.Contains(table.Name, options.ViewShedMultiPointsTabFile.ItemSource);

            var ids = ToolTestData.ShownIds(vm, new ViewshedOptionsFilter());

            Assert.Contains("ID_ViewShed_TabFile", ids);
            Assert.DoesNotContain("ID_ViewShed_PointXy", ids);
            Assert.Contains("ID_ViewShedMultiPointsSmoothing", ids);
            Assert.Contains("ID_ViewShedMultiPointsComputeVisibilityCount", ids);
            Assert.DoesNotContain("ID_ViewShedOptions_SweepAzimuth", ids);

            // Turning on the visibility count hides smoothing, and the sweep angle works for
            // multiple points as it does for a single point.
            options.ViewShedMultiPointsComputeVisibilityCount = true;
            options.ViewShedMultiPointsUseSweepAngle = true;
            ids = ToolTestData.ShownIds(vm, new ViewshedOptionsFilter());
            Assert.DoesNotContain("ID_ViewShedMultiPointsSmoothing", ids);
            Assert.Contains("ID_ViewShedOptions_SweepAzimuth", ids);
            Assert.Contains("ID_ViewShedOptions_SweepAngle", ids);

            // With the count off and smoothing on, the count is hidden instead, so only one of the
            // two is offered at a time.
            options.ViewShedMultiPointsComputeVisibilityCount = false;
            options.ViewShedMultiPointsSmoothing = true;
            options.ViewShedMultiPointsOutputClassifiedRaster = true;
            ids = ToolTestData.ShownIds(vm, new ViewshedOptionsFilter());
            Assert.DoesNotContain("ID_ViewShedMultiPointsComputeVisibilityCount", ids);
            Assert.Contains("ID_ViewShedOptions_FilterWidth", ids);
            Assert.Contains("ID_ViewShedOptions_Classification", ids);
        }

        [Fact]
        public void TheRunGetsTheObserverSelectedInTheHostAndTheOutputType()
        {
            var input = ToolTestData.WriteGrid();
            try
            {
                var vm = new ViewShedViewmodel();
                vm.InputFileUpload.SelectedValue = input;
                // A selected object holding the point (12.5, 27.5) is put in the host's selection
                // and read through GetSelectedPointInfo, then cleared so that it reaches no other
                // test.
                MiMapBasicUtility.SelectedObjects.Add(new[] { new[] { 12.5, 27.5 } });
                vm.GetSelectedPointInfo();
                MiMapBasicUtility.SelectedObjects.Clear();
                vm.ViewShedSinglePointMoreOptions.ViewShedSinglePointOutputClassifiedRaster = true;
                // SetSinglePointOutType is called after the classified switch, so the output type
                // set on the view model is Classified.
                vm.SetSinglePointOutType();

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("ViewShed", run.Tool);
                Assert.Equal(new[] { 12.5, 27.5 }, run.Settings["ID_ViewShed_PointXy"]);
                // The height is never set in this test, so 2.0 is the view model's default.
                Assert.Equal(2.0, run.Settings["ID_ViewShed_Height"]);
                // Origin item 0 is the single point choice in use here.
                Assert.Equal(vm.ViewShedOrigin.ItemSource[0], run.Settings["ID_ViewShed_Origin"]);
                Assert.Equal(RasterFieldType.Classified, run.Settings["ViewShed_OutputFieldType"]);

                // Multiple points with a visibility count give ShortPixelField as the output type.
                vm.ViewShedOrigin.SelectedIndex = 1;
                vm.ViewShedMultiPointsMoreOptions.ViewShedMultiPointsComputeVisibilityCount = true;
                vm.SetMultiPointsOutType();
                Assert.Equal(RasterFieldType.ShortPixelField, vm.OutputFieldType);
            }
            finally
            {
                File.Delete(input);
            }
        }
    }
}
