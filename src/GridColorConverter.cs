/*
 * Turns a color text into a SolidColorBrush, falling back to red when the text is null or cannot
 * be read.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class GridColorConverter : IValueConverter
    {
        public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    value.ToString().Split(',');
                    // Skips the 7-character 'Color [' prefix, drops ']', splits on commas and
                    // takes the number after each '=' in A, R, G, B order; 'Color
                    // [A=255,R=10,G=20,B=30]' gives ARGB 255,10,20,30, and any parse failure or
                    // missing part ends in red.
                    var a = byte.Parse(value.ToString().Substring(7).TrimEnd(']').Split(',')[0].Split('=')[1]);
                    var r = byte.Parse(value.ToString().Substring(7).TrimEnd(']').Split(',')[1].Split('=')[1]);
                    var g = byte.Parse(value.ToString().Substring(7).TrimEnd(']').Split(',')[2].Split('=')[1]);
                    var b = byte.Parse(value.ToString().Substring(7).TrimEnd(']').Split(',')[3].Split('=')[1]);
                    return new SolidColorBrush(Color.FromArgb(a, r, g, b));
                }
            }
            catch (Exception)
            {
               
            }
            return new SolidColorBrush(Color.FromRgb(255, 0, 0));
        }

        public Object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromRgb(255, 0, 0);
        }
    }
}
