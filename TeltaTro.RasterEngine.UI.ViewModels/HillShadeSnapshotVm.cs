/*
 * The lights of a hill shade, as its dial shows and sets them: the sun that casts the shadows and
 * the light that highlights the slopes facing it, each at an azimuth (degrees clockwise from north,
 * 0 to 359) and an elevation above the horizon (degrees, 0 to 90).
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class HillShadeSnapshotVm : BaseVm
    {
        private const string Category = "Category_HillShade";
        private int _sunShadowAzimuth = 315;
        private int _sunShadowElevation = 45;
        private int _highlightAzimuth = 135;
        private int _highlightElevation = 45;

        [PropertyId("ID_HillShade_SunShadowAzimuth")]
        [Category(Category)]
        public int SunShadowAzimuth
        {
            get { return _sunShadowAzimuth; }
            set
            {
                _sunShadowAzimuth = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_HillShade_SunShadowElevation")]
        [Category(Category)]
        public int SunShadowElevation
        {
            get { return _sunShadowElevation; }
            set
            {
                _sunShadowElevation = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_HillShade_HighlightAzimuth")]
        [Category(Category)]
        public int HighlightAzimuth
        {
            get { return _highlightAzimuth; }
            set
            {
                _highlightAzimuth = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_HillShade_HighlightElevation")]
        [Category(Category)]
        public int HighlightElevation
        {
            get { return _highlightElevation; }
            set
            {
                _highlightElevation = value;
                NotifyPropertyChanged();
            }
        }
    }
}
