// The preferences: OutputSettingsPreferenceCustomFilter over the output settings preferences.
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
            Assert.Contains("ID_CompressionLevelContinuous", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));
            Assert.Contains("ID_CompressionLevelimagery", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));

            vm.MrrCompressionMethodContinuous.SelectedIndex = vm.MrrCompressionMethodContinuous.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.LZW);
            vm.MrrCompressionMethodImagery.SelectedIndex = vm.MrrCompressionMethodImagery.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.PackBits);

            Assert.DoesNotContain("ID_CompressionLevelContinuous", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));
            Assert.DoesNotContain("ID_CompressionLevelimagery", ToolTestData.ShownIds(vm, new OutputSettingsPreferenceCustomFilter()));
        }
    }
}
