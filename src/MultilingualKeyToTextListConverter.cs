/*
 * Turns a list of Strings keys (e.g. a control's category order resource) into the list of their
 * texts, a key without a text standing for itself.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class MultilingualKeyToTextListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var keys = value as IEnumerable;
            if (keys == null)
            {
                return null;
            }

            return keys.Cast<object>().Select(k => Strings.ResourceManager.GetString(k.ToString(), culture) ?? k.ToString()).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
