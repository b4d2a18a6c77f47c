/*
 * Lets the user switch rendering on or off for each raster format, and processing as well for GDAL
 * formats, then writes the choices back to the user preferences. Init reads the stored preferences
 * once, copies each format into a small row object kept in a private array and shows the array in
 * a grid. Save reads the preferences again, copies the flags back by array position and stores
 * them. Rows and stored formats are matched only by index, so the stored list must keep the same
 * count and order between Init and Save.
 */
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls.Preferences
{
    /// <summary>
    /// Interaction logic for RasterFormatsPreferencesControl.xaml
    /// </summary>
    public partial class RasterFormatsPreferencesControl : UserControl
    {
        private NativeFormat[] _nativeFormats;
        private GdalFormat[] _gdalFormats;

        public RasterFormatsPreferencesControl()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Becomes true once either grid pushes an edit back into a row object, and nothing here
        /// clears it; callers read it to learn that a restart is needed.
        /// </summary>
        public bool RestartRequired { get; private set; }

        private void Init()
        {
            var rasterPrefs = RasterConfig.GetUserPreferences();
            _nativeFormats = GetNativeFormats(rasterPrefs);
            NativeFormatsGrid.ItemsSource = _nativeFormats;
            _gdalFormats = GetGdalFormats(rasterPrefs);
            GdalFormatsGrid.ItemsSource = _gdalFormats;
            NativeFormatsGrid.SourceUpdated += NativeFormatsGrid_SourceUpdated;
            GdalFormatsGrid.SourceUpdated += GdalFormatsGrid_SourceUpdated;
        }

        private void GdalFormatsGrid_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            RestartRequired = true;
        }

        private void NativeFormatsGrid_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            RestartRequired = true;
        }

        public bool Save()
        {
            // The preferences are loaded again instead of reusing the ones from Init, so only the
            // format flags change and every other stored setting is written back as it was read.
            RasterPreferences rasterPrefs = RasterConfig.GetUserPreferences();

            SetNativeFormats(ref rasterPrefs);
            SetGdalFormats(ref rasterPrefs);

			RasterConfig.SaveUserPreferences(rasterPrefs);
            return true;
        }

        public void SetNativeFormats(ref RasterPreferences rasterPrefs)
        {
            // The loop bound comes from the row array, not the stored list; for example, three
            // rows copy into SupportedFormats[0], [1] and [2].
            for (var i = 0; i < _nativeFormats.Length; i++)
            {
                rasterPrefs.Handler.NativeFormats.SupportedFormats[i].EnableRendering = _nativeFormats[i].RenderEnabled;
            }
        }

        public void SetGdalFormats(ref RasterPreferences rasterPrefs)
        {
            for (var i = 0; i < _gdalFormats.Length; i++)
            {
                rasterPrefs.Handler.GdalFormats.SupportedFormats[i].EnableProcessing = _gdalFormats[i].ProcessingEnabled;
                rasterPrefs.Handler.GdalFormats.SupportedFormats[i].EnableRendering = _gdalFormats[i].RenderEnabled;
            }
        }

        public NativeFormat[] GetNativeFormats(RasterPreferences rasterPrefs)
        {
            // One row per stored format, sized by NumFormats; a count of zero gives an empty grid.
            var nativeFormats = new NativeFormat[rasterPrefs.Handler.NativeFormats.NumFormats];
            for (var i = 0; i < rasterPrefs.Handler.NativeFormats.NumFormats; i++)
            {
                nativeFormats[i] = new NativeFormat
                {
                    Description = rasterPrefs.Handler.NativeFormats.SupportedFormats[i].Description,
                    RenderEnabled = rasterPrefs.Handler.NativeFormats.SupportedFormats[i].EnableRendering
                };
            }
            return nativeFormats;
        }

        public GdalFormat[] GetGdalFormats(RasterPreferences rasterPrefs)
        {
            var gdalFormats = new GdalFormat[rasterPrefs.Handler.GdalFormats.NumFormats];
            for (var i = 0; i < rasterPrefs.Handler.GdalFormats.NumFormats; i++)
            {
                gdalFormats[i] = new GdalFormat
                {
                    Description = rasterPrefs.Handler.GdalFormats.SupportedFormats[i].Description,
                    ProcessingEnabled = rasterPrefs.Handler.GdalFormats.SupportedFormats[i].EnableProcessing,
                    RenderEnabled = rasterPrefs.Handler.GdalFormats.SupportedFormats[i].EnableRendering
                };
            }
            return gdalFormats;
        }

        /// <summary>
        /// Grid row for one native format; Description is shown, and only RenderEnabled is copied
        /// back on save.
        /// </summary>
        public class NativeFormat
        {
            public string Description { get; set; }

            public bool RenderEnabled { get; set; }
        }

        /// <summary>
        /// Grid row for one GDAL format; both ProcessingEnabled and RenderEnabled are copied back
        /// on save.
        /// </summary>
        public class GdalFormat
        {
            public string Description { get; set; }

            public bool ProcessingEnabled { get; set; }

            public bool RenderEnabled { get; set; }
        }
    }
}
