// The colour tool's small option models: the colour of the cells without data, the more options of a
// colour table, and the channels of a red-green-blue raster.
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Models
{
    public enum RenderComponent
    {
        Red,
        Green,
        Blue
    }

    /// <summary>How the cells are drawn when the view is zoomed in beyond the raster's resolution.</summary>
    public enum UnderViewInterpolation
    {
        NearestNeighbour,
        Bilinear
    }

    /// <summary>The colour of the cells without data, as text ("#AARRGGBB"); transparent by default.</summary>
    public class NullColorPicker : BaseVm
    {
        private string _color = "#00FFFFFF";

        [PropertyId("ID_NullColor_Color")]
        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                NotifyPropertyChanged();
            }
        }
    }

    public class ColorTableMoreOptions : BaseVm
    {
        [PropertyId("ID_UnderViewInterpolationMethod")]
        public UnderViewInterpolation UnderViewInterpolationMethod { get; set; }
    }
}
