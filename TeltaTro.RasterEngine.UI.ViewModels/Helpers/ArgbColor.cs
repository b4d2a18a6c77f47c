/*
 * Converts between a colour and its ARGB value, which the view models keep instead of the colour
 * itself, so that they load where the WPF assemblies do not.
 */
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    internal static class ArgbColor
    {
        public static Color ToColor(uint argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        public static uint ToArgb(Color color)
        {
            return ((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B;
        }
    }
}
