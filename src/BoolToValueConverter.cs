using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Converter which converts true to TrueValue and anything else to FalseValue, and back
    /// </summary>
    public class BoolToValueConverter<T> : IValueConverter
    {
        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, TrueValue);
        }
    }

    /// <summary>
    ///     Converter which converts true false to Visibility.Visible or Visibility.Collapsed
    /// </summary>
    public class BoolToVisibilityConverter : BoolToValueConverter<Visibility>
    {
    }

    /// <summary>
    ///     Converter which converts true false to 1 or 0
    /// </summary>
    public class BoolToIntConverter : BoolToValueConverter<int>
    {
        public BoolToIntConverter()
        {
            TrueValue = 1;
            FalseValue = 0;
        }
    }
}
