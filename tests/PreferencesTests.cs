// The preferences: OutputSettingsPreferenceCustomFilter over the output settings preferences, which
// are saved and read back.
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls.Preferences;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class PreferencesTests
    {
        [Fact]
        public void CompressionLevelsAreShownForTheCompressionTypesThatTakeOne()
        {
            var vm = new OutputSettingsPreferencesViewModel();
            // With the default compression types both level rows are shown.
            Assert.Contains("ID_CompressionLevelContinuous", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));
            Assert.Contains("ID_CompressionLevelimagery", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));

            // The index is found by key, so the test does not depend on the order of ItemSource.
            vm.MrrCompressionMethodContinuous.SelectedIndex = vm.MrrCompressionMethodContinuous.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.LZW);
            vm.MrrCompressionMethodImagery.SelectedIndex = vm.MrrCompressionMethodImagery.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.PackBits);

            // LZW and PackBits are types that take no level, so both level rows are hidden.
            Assert.DoesNotContain("ID_CompressionLevelContinuous", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));
            Assert.DoesNotContain("ID_CompressionLevelimagery", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));
        }

        [Fact]
        public void OutputSettingsAreSavedAndReadBack()
        {
            // The user's preferences are read first and written back in the finally block, so this
            // test leaves the stored preferences as it found them.
            var saved = RasterConfig.GetUserPreferences();
            try
            {
                var vm = new OutputSettingsPreferencesViewModel();
                vm.MrrCompressionMethodContinuous.SelectedIndex = vm.MrrCompressionMethodContinuous.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.LZW);
                vm.CompressionLevelImagery = 3;
                // Save writes the stored preferences, and a new view model built after it reads
                // them back; the imagery level 3 and the continuous LZW type must survive that
                // round trip.
                vm.Save();

                var read = new OutputSettingsPreferencesViewModel();
                Assert.Equal(RasterCompressionType.LZW, read.MrrCompressionMethodContinuous.SelectedValue.Key);
                // The imagery type was not changed, so it is read back as PyramidJpegJ2000.
                Assert.Equal(RasterCompressionType.PyramidJpegJ2000, read.MrrCompressionMethodImagery.SelectedValue.Key);
                Assert.Equal(3, read.CompressionLevelImagery);
            }
            finally
            {
                RasterConfig.SaveUserPreferences(saved);
            }
        }
    }
}
