/*
 * The tool windows' preferences, read from the raster preferences and written back by Save:
 * whether numbers are shown with at most DecimalPlaces decimals (RestrictDecimals).
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Preferences
{
    /// <summary>
    /// Edits whether numbers in the tool windows are limited to some decimals, and how many; the
    /// constructor copies both from the user preferences, and Save reads them again and writes both
    /// back.
    /// </summary>
    public class WindowsPreferencesViewModel : BaseVm
    {
        private const string Category = "Category_WindowsPreferences";
        private bool _restrictDecimals;

        public WindowsPreferencesViewModel()
        {
            var preferences = RasterConfig.GetUserPreferences();
            _restrictDecimals = preferences.RestrictDecimals;
            DecimalPlaces = preferences.DecimalPlaces;
        }

        [PropertyId("ID_RestrictDecimals")]
        [Category(Category)]
        public bool RestrictDecimals
        {
            get { return _restrictDecimals; }
            set
            {
                _restrictDecimals = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike RestrictDecimals, this raises no change notice; it is kept and saved even while
        /// RestrictDecimals is off.
        /// </summary>
        [PropertyId("ID_DecimalPlaces")]
        [Category(Category)]
        public int DecimalPlaces { get; set; }

        public void Save()
        {
            // Read afresh, so only these two values change in what is saved.
            var preferences = RasterConfig.GetUserPreferences();
            preferences.RestrictDecimals = RestrictDecimals;
            preferences.DecimalPlaces = DecimalPlaces;
            RasterConfig.SaveUserPreferences(preferences);
        }
    }
}
