/*
 * The output settings preferences, read from the raster preferences and written back by Save: the
 * compression of multi-resolution rasters that hold continuous values and of those that hold
 * imagery, each a compression type and, for the types that take one, a level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Preferences
{
    /// <summary>
    /// Edits the compression that multi-resolution rasters get, one setting pair for continuous
    /// data and one for imagery. The constructor reads the user preferences once. It turns each
    /// stored compression type into a selector over every RasterCompressionType with that type
    /// selected, and copies each stored level into its field. The view edits the selectors and
    /// levels. Save then reads the preferences again and writes back the selected keys and the two
    /// levels. A level is kept whatever type is chosen and is not range-checked here.
    /// </summary>
    public class OutputSettingsPreferencesViewModel : BaseVm
    {
        private const string Category = "Category_OutputSettings";
        private int _compressionLevelContinuous;
        private int _compressionLevelImagery;

        public OutputSettingsPreferencesViewModel()
        {
            var preferences = RasterConfig.GetUserPreferences();
            MrrCompressionMethodContinuous = CompressionTypes(preferences.MrrCompressionContinuous);
            // Set through the field rather than the property, so no change notice is raised while
            // the object is being built.
            _compressionLevelContinuous = preferences.MrrCompressionLevelContinuous;
            MrrCompressionMethodImagery = CompressionTypes(preferences.MrrCompressionImagery);
            _compressionLevelImagery = preferences.MrrCompressionLevelImagery;
        }

        [PropertyId("ID_CompressionMethodContinuous")]
        [Category(Category)]
        public KeyValueSelectorVm<RasterCompressionType, string> MrrCompressionMethodContinuous { get; private set; }

        [PropertyId("ID_CompressionLevelContinuous")]
        [Category(Category)]
        public int CompressionLevelContinuous
        {
            get { return _compressionLevelContinuous; }
            set
            {
                _compressionLevelContinuous = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_CompressionMethodImagery")]
        [Category(Category)]
        public KeyValueSelectorVm<RasterCompressionType, string> MrrCompressionMethodImagery { get; private set; }

        [PropertyId("ID_CompressionLevelimagery")]
        [Category(Category)]
        public int CompressionLevelImagery
        {
            get { return _compressionLevelImagery; }
            set
            {
                _compressionLevelImagery = value;
                NotifyPropertyChanged();
            }
        }

        public void Save()
        {
            // Read afresh rather than kept from the constructor, so only these four values change
            // in what is saved.
            var preferences = RasterConfig.GetUserPreferences();
            preferences.MrrCompressionContinuous = MrrCompressionMethodContinuous.SelectedValue.Key;
            preferences.MrrCompressionLevelContinuous = CompressionLevelContinuous;
            preferences.MrrCompressionImagery = MrrCompressionMethodImagery.SelectedValue.Key;
            preferences.MrrCompressionLevelImagery = CompressionLevelImagery;
            RasterConfig.SaveUserPreferences(preferences);
        }

        private static KeyValueSelectorVm<RasterCompressionType, string> CompressionTypes(RasterCompressionType selected)
        {
            var selector = new KeyValueSelectorVm<RasterCompressionType, string>();
            foreach (RasterCompressionType type in Enum.GetValues(typeof(RasterCompressionType)))
            {
                selector.AddValue(new KeyValuePair<RasterCompressionType, string>(type, type.ToString()));
            }

            // Keys are the enum values and texts their ToString names, so a pair built the same
            // way equals the listed item. For example, a stored Deflate finds (Deflate, "Deflate")
            // at its place in Enum.GetValues order. A stored value that is not a member of the
            // enum gives -1.
            selector.SelectedIndex = selector.ItemSource.IndexOf(new KeyValuePair<RasterCompressionType, string>(selected, selected.ToString()));
            return selector;
        }
    }
}
