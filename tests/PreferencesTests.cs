// The preferences: OutputSettingsPreferenceCustomFilter over the output settings preferences, and
// the processing and window preferences written to the raster preferences.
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
            System.Func<string[]> shownIds = () => PropertyItemReader.ReadCategories(vm, new OutputSettingsPreferenceCustomFilter(), null)
                .SelectMany(c => c.Children).Cast<PropertyDescriptorGridItem>().Select(i => i.PropertyId).ToArray();

            Assert.Contains("ID_CompressionLevelContinuous", shownIds());
            Assert.Contains("ID_CompressionLevelimagery", shownIds());

            vm.MrrCompressionMethodContinuous.SelectedIndex = vm.MrrCompressionMethodContinuous.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.LZW);
            vm.MrrCompressionMethodImagery.SelectedIndex = vm.MrrCompressionMethodImagery.ItemSource.ToList().FindIndex(p => p.Key == RasterCompressionType.PackBits);

            Assert.DoesNotContain("ID_CompressionLevelContinuous", shownIds());
            Assert.DoesNotContain("ID_CompressionLevelimagery", shownIds());
        }

        [Fact]
        public void SavedPreferencesAreReadBackFromTheRasterPreferences()
        {
            var original = RasterConfig.GetUserPreferences();
            try
            {
                var processing = new ProcessingAndAnalysisPreferencesViewModel { SampleFrequency = 25, BlockAccess = !original.Handler.BlockAccess };
                var windows = new WindowsPreferencesViewModel { RestrictDecimals = true, DecimalPlaces = 3 };
                processing.Save();
                windows.Save();

                Assert.Equal(25, new ProcessingAndAnalysisPreferencesViewModel().SampleFrequency);
                Assert.Equal(!original.Handler.BlockAccess, RasterConfig.GetUserPreferences().Handler.BlockAccess);
                Assert.True(new WindowsPreferencesViewModel().RestrictDecimals);
                Assert.Equal(3, new WindowsPreferencesViewModel().DecimalPlaces);
            }
            finally
            {
                RasterConfig.SaveUserPreferences(original);
            }
        }
    }
}
