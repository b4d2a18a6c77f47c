/*
 * Returns true when the file path's lowercased extension appears in the comma-separated list under
 * the AllowedExtensionForCompressionSetting key of RasterConfiguration.AppSettings, and false for
 * a null or empty path. ProvideValue hands every XAML use one shared instance, and ConvertBack
 * passes the value back unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(string),typeof(bool))]
    public class FilePathToCompressionVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new FilePathToCompressionVisibilityConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string[] exts = RasterConfiguration.AppSettings["AllowedExtensionForCompressionSetting"].Split(',');

            if (string.IsNullOrEmpty((string)value))
            {
                return false;
            }

            // GetExtension keeps the leading dot, so "scene.TIF" gives ".tif". Configured entries
            // must therefore be lowercase, include the dot and have no spaces, because the split
            // entries are compared exactly.
            var ext = Path.GetExtension((string)value).ToLower();
            return exts.Contains(ext);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
