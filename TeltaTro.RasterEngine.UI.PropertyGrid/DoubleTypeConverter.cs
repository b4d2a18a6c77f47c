/*
 * Shows a double in the property grid's text boxes with at most six decimals, and reads the
 * typed text back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    public class DoubleTypeConverter : IValueConverter
    {
        public static string GetDisplayDoubleValue(double value, CultureInfo culture = null)
        {
            return value.ToString("0.######", culture ?? CultureInfo.CurrentCulture);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double ? GetDisplayDoubleValue((double)value, culture) : value;
        }

        /// <summary>Throws for text that is not a number, which the grid's binding reports as a validation error.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.Parse((string)value, NumberStyles.Float | NumberStyles.AllowThousands, culture);
        }
    }
}
