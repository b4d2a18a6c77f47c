// The hill shade menu: pointing at a sun previews it, leaving goes back to the sun last applied,
// clicking applies it. (The dial's controls and angle calculators take WPF types; the build checks
// them.)
using TeltaTro.RasterEngine.UI.ViewModels;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class HillShadeTests
    {
        [Fact]
        public void APreviewedSunIsUndoneOnLeavingAndKeptOnceApplied()
        {
            var vm = new HillShadeMenuVm();

            vm.OnChangeAzimuth(90);
            vm.OnChangeElevation(30);
            Assert.Equal(90, vm.Settings.SunShadowAzimuth);
            vm.ResetToOriginalHillShadeSetting();
            Assert.Equal(315, vm.Settings.SunShadowAzimuth);
            Assert.Equal(45, vm.Settings.SunShadowElevation);

            vm.ApplyAzimuthCommand.Execute(180);
            vm.OnChangeElevation(75);
            vm.ResetToOriginalHillShadeSetting();
            Assert.Equal(180, vm.Settings.SunShadowAzimuth);
            Assert.Equal(45, vm.Settings.SunShadowElevation);
        }
    }
}
