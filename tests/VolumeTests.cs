// The volume tool: its filter, and the volumes above and below a level or a secondary raster.
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class VolumeTests
    {
        [Fact]
        public void VolumeFilterShowsTheChosenMethodsLevelAndTheSwitchedOnOptions()
        {
            var vm = new VolumeViewModel();

            // By default the constant value method is chosen, and the secondary grid, file output
            // and units items stay hidden.
            var ids = ToolTestData.ShownIds(vm, new VolumeFilter());

            Assert.Contains("ID_Volume_ConstantValue", ids);
            Assert.DoesNotContain("ID_Volume_SecondaryGrid", ids);
            Assert.DoesNotContain("ID_FieldBandSelectSecondaryGrid", ids);
            Assert.DoesNotContain("Volume_OutputSelector", ids);
            Assert.DoesNotContain("ID_Volume_VerticalUnits", ids);
            Assert.DoesNotContain("ID_Volume_OutputUnits", ids);

            // Index 1 is the secondary raster method; file output and units are switched on with
            // it so that their items show.
            vm.VolumeMethods.SelectedIndex = 1;
            vm.CreateFileOutput = true;
            vm.SetVolumeUnits = true;
            ids = ToolTestData.ShownIds(vm, new VolumeFilter());
            Assert.DoesNotContain("ID_Volume_ConstantValue", ids);
            Assert.Contains("ID_Volume_SecondaryGrid", ids);
            Assert.Contains("Volume_OutputSelector", ids);
            Assert.Contains("ID_Volume_VerticalUnits", ids);
            Assert.Contains("ID_Volume_OutputUnits", ids);
        }

        [Fact]
        public void VolumesAboveAndBelowALevelOrASecondaryRasterInTheChosenUnits()
        {
            var input = ToolTestData.WriteGrid();
            // This grid has two cells of size 20 at level 5 and no NODATA line, so it spans x 0 to
            // 40 and y 0 to 20.
            var level = ToolTestData.WriteGrid("ncols 2\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 20\n5 5\n");
            try
            {
                var vm = new VolumeViewModel();
                var shown = 0;
                // Counts each Messages notification from the result.
                vm.VolumeResult.PropertyChanged += (sender, e) => shown += e.PropertyName == "Messages" ? 1 : 0;
                Assert.Empty(vm.VolumeResult.Messages);
                vm.ConstantValue = 5;
                vm.InputFileUpload.SelectedValue = input;
                // Two Messages notifications are expected after the constant value and the input
                // are set.
                Assert.Equal(2, shown);

                // Above 5: 2 + 3 + 4 + 5 + 6 + 7 = 27 and below: 4 + 3 + 2 + 1 = 10, times 10 x 10.
                Assert.Equal(new[] { "2700", "1000", "1700" }, vm.VolumeResult.Messages.Select(m => m.Value));

                // The secondary raster covers the lower two rows only.
                vm.VolumeMethods.SelectedIndex = 1;
                // Only the rows 5 null 7 8 and 9 10 11 12 lie inside the secondary raster, each at
                // or above 5: 2 + 3 + 4 + 5 + 6 + 7 = 27 above and 0 below, times 100 per cell;
                // the third value is above minus below.
                vm.SecondaryGrid = level;
                Assert.Equal(new[] { "2700", "0", "2700" }, vm.VolumeResult.Messages.Select(m => m.Value));

                vm.SetVolumeUnits = true;
                vm.VerticalUnits = VolumeVerticalUnit.Feet;
                // Five Messages notifications in all are expected by this point.
                Assert.Equal(5, shown);
                // In feet the volume above is 2700 × 0.3048 = 822.96, formatted with at most six
                // decimals in the current culture.
                Assert.Equal((2700 * 0.3048).ToString("0.######", CultureInfo.CurrentCulture), vm.VolumeResult.Messages[0].Value);

                // A missing secondary file leaves a single message in the result.
                vm.SecondaryGrid = input + ".missing";
                Assert.Single(vm.VolumeResult.Messages);
            }
            finally
            {
                File.Delete(input);
                File.Delete(level);
            }
        }
    }
}
