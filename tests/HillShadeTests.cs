// The hill shade menu: pointing at a sun previews it, leaving goes back to the sun last applied,
// clicking applies it; the tool hands the lights set on its dial to the engine. (The dial's
// controls and angle calculators take WPF types; the build checks them.)
using TeltaTro.Engine;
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

        [Fact]
        public void ApplyingHandsTheLightsChosenOnTheDialToTheEngine()
        {
            var vm = new HillShadeVm { IsSunShadowEnabled = false, IsHighlightEnabled = true };
            vm.Snapshot.HighlightAzimuth = 90;
            vm.Snapshot.HighlightElevation = 30;

            vm.ProcessCommand.Execute(null);

            var run = RasterProcessing.LastRun;
            Assert.Equal("HillShade", run.Tool);
            Assert.Equal(false, run.Settings["ID_HillShade_SunShadow"]);
            Assert.Equal(true, run.Settings["ID_HillShade_Highlight"]);
            Assert.Equal(90, run.Settings["ID_HillShade_HighlightAzimuth"]);
            Assert.Equal(30, run.Settings["ID_HillShade_HighlightElevation"]);
            Assert.Equal(315, run.Settings["ID_HillShade_SunShadowAzimuth"]);
        }
    }
}
