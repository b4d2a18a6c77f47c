/*
 * Enables the advanced compression-level option only for pyramid JPEG 2000: it returns true when
 * the bound item's int Value equals RasterCompressionType.PyramidJpegJ2000, and false for any
 * other type or a null value. One shared instance comes from ProvideValue, and ConvertBack returns
 * null.
 */
using System;
using System.Collections.Generic;

using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(RasterCompressionType), typeof(bool))]
    public class CompressionTypeToIsAdvCompressionLevelSupportedConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new CompressionTypeToIsAdvCompressionLevelSupportedConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            // The bound item must be a KeyValuePair<string, int> or this cast throws. The Value is
            // compared with the enum's numeric value, so the display text in Key plays no part.
            var compType = (KeyValuePair<string, int>)value;

            if (compType.Value == (int)RasterCompressionType.PyramidJpegJ2000)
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
