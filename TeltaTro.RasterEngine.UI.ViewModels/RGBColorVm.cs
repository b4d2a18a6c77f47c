/*
 * The colour tool for a raster shown as red, green and blue channels: one transform for all the
 * channels (AllChannelTransformSettings) or one for each (IndividualTransformSettings), as
 * TransformSettingsType chooses, over the channels' histograms (HistogramVm). The band-pass
 * cut-offs start at the whole range of the histogram.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RGBColorVm : ColorVMBase
    {
        public RGBColorVm(string rasterFile)
            : base(rasterFile, RenderStyleType.ThreeBandRgb)
        {
            TransformSettingsType = new KeyValueSelectorVm<string, int>();
            TransformSettingsType.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("ColorTool_AllChannelTransformSettings"), 0));
            TransformSettingsType.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString("ColorTool_IndividualTransformSettings"), 1));
            TransformSettingsType.SelectedIndex = 0;
            TransformSettingsType.PropertyChanged += (sender, e) => NotifyPropertyChanged("InValidate");
            AllChannelTransformSettings = new TransformColorVm();
            IndividualTransformSettings = new ChannelTransformSettings();
            HistogramVm = new ColorHistogramVm(this);
            HistogramVm.DrawHistogram();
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
    }

    /// <summary>A transform for each channel; ActiveComponent is the channel whose transform is shown.</summary>
    public class ChannelTransformSettings : BaseVm
    {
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
