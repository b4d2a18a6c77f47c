/*
 * Turns a 'Name|Description' string into one of its two parts for a label, chosen by an integer
 * ConverterParameter; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Converter to return the appropriate Name and Description from the Color Info Dictionary in Color Stretch Menu Control
    /// </summary>
    public class ColorStretchLabelConverter : MarkupExtension, IValueConverter
    {
        private ColorStretchLabelConverter converter;

        /// <summary>
        /// Creates a separate converter on the first call and returns that same instance on later
        /// calls to this extension.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new ColorStretchLabelConverter();
            }
            return converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var index = Int32.Parse(parameter.ToString());
            var labelParts = value.ToString().Split('|');

            // Parameter 1 returns the second '|'-separated part, or an empty string when there is
            // none; any other number returns the first part, so 'Linear|Stretch' gives 'Linear'
            // for 0.
            if (index == 1)
            {
                if (labelParts.Length > 1)
                {
                    return value.ToString().Split('|')[1];
                }
                else
                {
                    return string.Empty;
                }
                
            }
            return value.ToString().Split('|')[0];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
