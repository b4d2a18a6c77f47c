/*
 * Shows a key of the property grid's choices as the Strings text that it names, or as its own
 * text when it names none.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    public class KeyToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value == null ? null : value.ToString();
            return key == null ? null : Strings.ResourceManager.GetString(key, culture) ?? key;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
