/*
 * Turns a Visibility into a bool for the predictive-encoding option: Visible gives true, while
 * Hidden, Collapsed and null give false. ProvideValue returns a single shared instance, and
 * ConvertBack returns null, so the binding is one-way.
 */
using System;

using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(RasterCompressionType), typeof(bool))]
    public class AdvCompressionTypeToIsPredictiveEncodingVisibleConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new AdvCompressionTypeToIsPredictiveEncodingVisibleConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            // Unboxing requires a boxed Visibility; a value of any other type throws
            // InvalidCastException here.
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
