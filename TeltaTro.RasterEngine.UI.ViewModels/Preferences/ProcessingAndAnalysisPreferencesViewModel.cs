/*
 * The processing and analysis preferences, read from the raster preferences and written back by
 * Save: how many samples the analyses take along a line (at least 2, which the view checks) and
 * whether rasters are read by blocks.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Preferences
{
    public class ProcessingAndAnalysisPreferencesViewModel : BaseVm
    {
        private const string Category = "Category_ProcessingAndAnalysisPreferences";

        public ProcessingAndAnalysisPreferencesViewModel()
        {
            var preferences = RasterConfig.GetUserPreferences();
            SampleFrequency = preferences.SampleFrequency;
            BlockAccess = preferences.Handler.BlockAccess;
        }

        [PropertyId("ID_SampleFrequency")]
        [Category(Category)]
        public int SampleFrequency { get; set; }

        [PropertyId("ID_BlockAccess")]
        [Category(Category)]
        public bool BlockAccess { get; set; }

        public void Save()
        {
            var preferences = RasterConfig.GetUserPreferences();
            preferences.SampleFrequency = SampleFrequency;
            preferences.Handler.BlockAccess = BlockAccess;
            RasterConfig.SaveUserPreferences(preferences);
        }
    }
}
