/*
 * Converts a Visibility to a bool for the compression-level option. Only Visible maps to true;
 * Hidden, Collapsed and a null value map to false. All XAML uses share the one instance from
 * ProvideValue, and ConvertBack returns null.
 */
using System;

using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(RasterCompressionType), typeof(bool))]
    public class AdvCompressionTypeToIsCompressionLevelVisibleConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new AdvCompressionTypeToIsCompressionLevelVisibleConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            // The bound value must be a boxed Visibility, or this unboxing cast throws.
            var visibility = (Visibility)value;
            if (visibility == Visibility.Visible)
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
