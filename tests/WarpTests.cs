// The warp tool: the control points entered in ControlPointVM (inserted, edited and deleted as the
// view's grid and buttons do) handed to the warp run.
using System.IO;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.ViewModels.WarpImage;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class WarpTests
    {
        [Fact]
        public void WarpRunsWithTheControlPointsEntered()
        {
            var image = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
            try
            {
                var vm = new WarpImageVM();
                vm.InputImage.SelectedValue = image;
                var points = vm.ControlPoints;
                // Two empty rows are added; the second gets image X 30 and map Y 2000, which reach
                // the run as its first and fourth values.
                points.InsertRowCommand.Execute(null);
                points.InsertRowCommand.Execute(null);
                points.Points[1].ImageX = 30;
                points.Points[1].MapY = 2000;
                // A third row is inserted with the first row as parameter, and whichever row then
                // sits at index 1 gets image Y 20.
                points.InsertRowCommand.Execute(points.Points[0]);
                points.Points[1].ImageY = 20;
                // DeleteRowCommand takes an array of rows; deleting the row now at index 0 leaves
                // the two rows that the run expects, one holding image Y 20 and the other image X
                // 30 and map Y 2000.
                points.DeleteRowCommand.Execute(new[] { points.Points[0] });

                vm.ProcessCommand.Execute(null);

                var run = RasterProcessing.LastRun;
                Assert.Equal("WarpImage", run.Tool);
                // The control points reach the engine as one double[4] per remaining row, in row
                // order.
                Assert.Equal(new[] { new[] { 0, 20.0, 0, 0 }, new[] { 30.0, 0, 0, 2000 } }, (double[][])run.Settings["ID_Warp_ControlPoints"]);
            }
            finally
            {
                File.Delete(image);
            }
        }
    }
}
