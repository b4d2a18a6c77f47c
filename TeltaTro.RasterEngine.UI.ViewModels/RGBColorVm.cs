/*
 * The colour tool for a raster shown as red, green and blue channels: one transform for all the
 * channels (AllChannelTransformSettings) or one for each (IndividualTransformSettings), as
 * TransformSettingsType chooses, over the channels' histograms (HistogramVm). The band-pass
 * cut-offs start at the whole range of the histogram: each channel's own, all of them for all the
 * channels. The transforms share their ids (ID_RGB_...), so the run takes each one's settings under
 * the transform's id joined to theirs, as "ID_RedChannelSettings.ID_RGB_DataTransform".
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// The histogram is built first, then its bins are handed to the four transforms, and only then
    /// are the cut-offs reset. ResetLimits depends on the bin points already being set, so this
    /// order must hold.
    /// </summary>
    public class RGBColorVm : ColorVMBase
    {
        public RGBColorVm(string rasterFile)
            : base(rasterFile, RenderStyleType.ThreeBandRgb)
        {
            // The int values tell the two modes apart: 0 means one transform for all channels, and
            // 1 means one transform per channel.
            TransformSettingsType = new KeyValueSelectorVm<string, int>();
            TransformSettingsType.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("ColorTool_AllChannelTransformSettings"), 0));
            TransformSettingsType.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("ColorTool_IndividualTransformSettings"), 1));
            TransformSettingsType.SelectedIndex = 0;
            // Any property change of the mode selector raises InValidate. The shown options can
            // then switch between the all-channel panel and the per-channel panel.
            TransformSettingsType.PropertyChanged += (sender, e) => NotifyPropertyChanged("InValidate");
            AllChannelTransformSettings = new TransformColorVm();
            IndividualTransformSettings = new ChannelTransformSettings();
            HistogramVm = new ColorHistogramVm(this);
            // DrawHistogram has to run before the loops below, because they read its
            // DataSeriesCollection.
            HistogramVm.DrawHistogram();
            // The histogram's series are matched to channels by position: series 0 goes to red, 1
            // to green and 2 to blue. The loop runs over the series count, so if there are fewer
            // series, the later channels get no bin points.
            var channels = new[] { IndividualTransformSettings.RedChannelSettings, IndividualTransformSettings.GreenChannelSettings, IndividualTransformSettings.BlueChannelSettings };
            for (var i = 0; i < HistogramVm.DataSeriesCollection.Count; i++)
            {
                channels[i].HistogramBinPoints = HistogramVm.DataSeriesCollection[i].Points.Select(p => (HistogramBinPoint)p.Data).ToList();
            }

            // The all-channel transform gets the bins of every series joined together. Its
            // cut-offs therefore span all the channels: with red bins from 0 to 255 and blue from
            // 10 to 200, its range starts as 0 to 255.
            AllChannelTransformSettings.HistogramBinPoints = HistogramVm.DataSeriesCollection.SelectMany(s => s.Points).Select(p => (HistogramBinPoint)p.Data).ToList();
            // Each transform's limits are reset only after its bin points were assigned above, so
            // they start at that histogram's range.
            foreach (var transform in new[] { AllChannelTransformSettings, IndividualTransformSettings.RedChannelSettings, IndividualTransformSettings.GreenChannelSettings, IndividualTransformSettings.BlueChannelSettings })
            {
                transform.ResetLimits();
            }
        }

        [PropertyId("ID_TransformSettingsType")]
        [Category("Category_ColorDisplay")]
        public KeyValueSelectorVm<string, int> TransformSettingsType { get; private set; }

        [PropertyId("ID_UnderViewInterpolationMethod")]
        [Category("Category_ColorDisplay")]
        public UnderViewInterpolation UnderViewInterpolationMethod { get; set; }

        [PropertyId("ID_AllChannelTransformSettings")]
        [Category("ColorTool_AllChannelTransformSettings")]
        public TransformColorVm AllChannelTransformSettings { get; private set; }

        [PropertyId("ID_IndividualTransformSettings")]
        [Category("ColorTool_IndividualTransformSettings")]
        public ChannelTransformSettings IndividualTransformSettings { get; private set; }

        [PropertyId("ID_RgbHistogram")]
        [Category("ColorTool_RgbHistogram")]
        public ColorHistogramVm HistogramVm { get; private set; }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            var transforms = new Dictionary<string, TransformColorVm>
            {
                { "ID_AllChannelTransformSettings", AllChannelTransformSettings },
                { "ID_RedChannelSettings", IndividualTransformSettings.RedChannelSettings },
                { "ID_GreenChannelSettings", IndividualTransformSettings.GreenChannelSettings },
                { "ID_BlueChannelSettings", IndividualTransformSettings.BlueChannelSettings }
            };
            foreach (var transform in transforms)
            {
                // PropertyItemReader lists each transform's properties by category, and only the
                // items under those categories are taken.
                foreach (PropertyDescriptorGridItem item in PropertyItemReader.ReadCategories(transform.Value, null, null).SelectMany(c => c.Children))
                {
                    // The four transforms share their property ids, so an entry under the plain id
                    // could hold any one of them and is removed. Each value is then stored under
                    // its transform's key. For example, the green transform's ID_RGB_DataTransform
                    // becomes "ID_GreenChannelSettings.ID_RGB_DataTransform", giving four separate
                    // keys per shared id.
                    settings.Remove(item.PropertyId);
                    settings[transform.Key + "." + item.PropertyId] = item.PropertyValue;
                }
            }
        }
    }

    /// <summary>A transform for each channel; ActiveComponent is the channel whose transform is shown.</summary>
    public class ChannelTransformSettings : BaseVm
    {
        /// <summary>
        /// The three channel transforms are separate instances, so each channel keeps its own
        /// histogram bins and cut-offs.
        /// </summary>
        public ChannelTransformSettings()
        {
            RedChannelSettings = new TransformColorVm();
            GreenChannelSettings = new TransformColorVm();
            BlueChannelSettings = new TransformColorVm();
        }

        [PropertyId("ID_RedChannelSettings")]
        public TransformColorVm RedChannelSettings { get; private set; }

        [PropertyId("ID_GreenChannelSettings")]
        public TransformColorVm GreenChannelSettings { get; private set; }

        [PropertyId("ID_BlueChannelSettings")]
        public TransformColorVm BlueChannelSettings { get; private set; }

        public RenderComponent ActiveComponent { get; set; }
    }
}
