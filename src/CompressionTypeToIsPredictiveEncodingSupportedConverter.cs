/*
 * Reports whether predictive encoding applies to the bound compression choice. It returns true
 * only for Deflate, LZW or PackBits, and false for other types or null. ProvideValue shares one
 * instance, and ConvertBack returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(RasterCompressionType), typeof(bool))]
    public class CompressionTypeToIsPredictiveEncodingSupportedConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new CompressionTypeToIsPredictiveEncodingSupportedConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            var compType = (KeyValuePair<string, int>)value;

            // The int is cast to the enum without a range check. A number that has no named member
            // fails the Contains test below and yields false.
            var comp = (RasterCompressionType)compType.Value;
            // This three-item array is the whole allow-list and is rebuilt on each call. Adding a
            // compression type here turns on predictive encoding for it.
            if (new[]{
                    RasterCompressionType.Deflate,
                    RasterCompressionType.LZW,
                    RasterCompressionType.PackBits
                }.Contains(comp))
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
