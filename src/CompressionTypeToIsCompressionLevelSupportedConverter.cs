/*
 * Acts as a markup-extension converter for compression types: the first ProvideValue call creates
 * one instance, and every later XAML reference reuses it. ConvertBack returns null, so the
 * converter supports only one-way bindings.
 */
using System;

using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(RasterCompressionType), typeof(bool))]
    public partial class CompressionTypeToIsCompressionLevelSupportedConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new CompressionTypeToIsCompressionLevelSupportedConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound item is a compression choice, a KeyValuePair<string, int> as the other
            // compression converters take; null gives false.
            return value != null && ViewModels.Preferences.RasterCompressionTypeExtensions.AreCompressionLevelsSupported(
                (RasterCompressionType)((System.Collections.Generic.KeyValuePair<string, int>)value).Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
