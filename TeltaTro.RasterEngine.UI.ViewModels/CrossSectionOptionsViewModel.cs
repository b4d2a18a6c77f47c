/*
 * The options of a cross section, edited on a copy (Clone) that replaces them when applied: the
 * chart's aspect ratio (Auto, or RatioX to RatioY) and axis labels, whether the map marks the point
 * picked on the chart, and how many values a profile reads along its line (SampleCount, at least 2).
 * For a line-of-sight profile the count applies only when SpecifySampleCount is set, otherwise one
 * value per cell; the view shows those options when DisplayLineOfSightOptions is set.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ChartAspectRatioVm : BaseVm
    {
        [PropertyId("ID_CrossSection_AspectRatioAuto")]
        public bool Auto { get; set; }

        [PropertyId("ID_CrossSection_RatioX")]
        public double RatioX { get; set; }

        [PropertyId("ID_CrossSection_RatioY")]
        public double RatioY { get; set; }
    }

    public class MapMarkerOptionVm : BaseVm
    {
        [PropertyId("ID_CrossSection_MarkerIsShown")]
        public bool IsShown { get; set; }
    }

    public class CrossSectionOptionsViewModel : BaseVm
    {
        private const int DefaultSampleCount = 100;
        private int _sampleCount = DefaultSampleCount;
        private bool _specifySampleCount;

        public CrossSectionOptionsViewModel()
        {
            AspectRatio = new ChartAspectRatioVm { Auto = true, RatioX = 1, RatioY = 1 };
            ShowMarkerOnMap = new MapMarkerOptionVm { IsShown = true };
            ShowXAxisLabel = true;
            ShowYAxisLabel = true;
        }

        [PropertyId("ID_CrossSection_AspectRatio")]
        [Category("Category_CrossSection_Chart")]
        public ChartAspectRatioVm AspectRatio { get; private set; }

        [PropertyId("ID_CrossSection_ShowXAxisLabel")]
        [Category("Category_CrossSection_Chart")]
        public bool ShowXAxisLabel { get; set; }

        [PropertyId("ID_CrossSection_ShowYAxisLabel")]
        [Category("Category_CrossSection_Chart")]
        public bool ShowYAxisLabel { get; set; }

        [PropertyId("ID_CrossSection_ShowMarkerOnMap")]
        [Category("Category_CrossSection_Chart")]
        public MapMarkerOptionVm ShowMarkerOnMap { get; private set; }

        [PropertyId("ID_CrossSection_SpecifySampleCount")]
        [Category("Line_Of_Sight_Options")]
        public bool SpecifySampleCount
        {
            get { return _specifySampleCount; }
            set
            {
                _specifySampleCount = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_CrossSection_SampleCount")]
        [Category("Category_CrossSection_Profile")]
        public int SampleCount
        {
            get { return _sampleCount; }
            set
            {
                _sampleCount = value;
                if (value < 2)
                {
                    AddValidationError("SampleCount", Strings.CrossSection_Invalid_Sample_Count);
                }
                else
                {
                    RemoveValidationError("SampleCount");
                }

                NotifyPropertyChanged();
            }
        }

        /// <summary>The count that a line-of-sight profile's options fall back to while it is not specified.</summary>
        public int OriginalSampleCount
        {
            get { return DefaultSampleCount; }
        }

        public bool DisplayLineOfSightOptions { get; set; }

        public CrossSectionOptionsViewModel Clone()
        {
            var clone = new CrossSectionOptionsViewModel
            {
                ShowXAxisLabel = ShowXAxisLabel,
                ShowYAxisLabel = ShowYAxisLabel,
                SpecifySampleCount = SpecifySampleCount,
                SampleCount = SampleCount,
                DisplayLineOfSightOptions = DisplayLineOfSightOptions
            };
            clone.AspectRatio = new ChartAspectRatioVm { Auto = AspectRatio.Auto, RatioX = AspectRatio.RatioX, RatioY = AspectRatio.RatioY };
            clone.ShowMarkerOnMap.IsShown = ShowMarkerOnMap.IsShown;
            return clone;
        }
    }
}
