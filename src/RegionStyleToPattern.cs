/*
 * Turns a pattern number and a colour into a tiled brush: the numbered bitmap is loaded from the
 * assembly's pack resources, recoloured onto a two-entry palette and tiled through an ImageBrush.
 * Wrong input types or a missing bitmap show a message box and yield null, and conversion back
 * always returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class RegionStyleToPattern : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            try
            {
                var patternID = (int)values[0];
                var color = (Color)values[1];
                var bitmap = new BitmapImage(new Uri(string.Format("pack://application:,,,/TeltaTro.RasterEngine.UI.Controls;component/Resource/Patterns/Bitmap_{0}.bmp", patternID), UriKind.Absolute));
                var recolored = Recolor(bitmap, color);
                var brush = new ImageBrush(recolored);
                // Under the default relative units the viewport is a fraction of the filled area,
                // so an 8-unit-wide bitmap gives a tile one tenth of that width.
                var width = recolored.Width / 80;
                var height = recolored.Height / 30;
                brush.Viewport = new Rect(0, 0, width, height);
                brush.TileMode = TileMode.Tile;
                return brush;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, global::System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Re-encodes the bitmap as 2-bit indexed pixels limited to the given palette, so each
        /// pixel takes one of its two entries.
        /// </summary>
        public static FormatConvertedBitmap Recolor(BitmapImage b, Color c)
        {
            return new FormatConvertedBitmap(b, PixelFormats.Indexed2,
                new BitmapPalette(new List<Color>()
                    {
                        Colors.Transparent, // index 0: will be displayed as color of background
                        c // index 1: the requested pattern color
                    }
                ),
                0);
        }
    }
}
