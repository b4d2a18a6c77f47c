/*
 * Collapses the clip-extent controls when the bound item's Value is the number of
 * RegionArea.FullRaster and shows them for every other region. A null value, before a region is
 * chosen, collapses them too. ProvideValue returns one shared instance, and ConvertBack returns
 * null, so bindings are one-way.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(RegionArea), typeof(Visibility))]
    public class RegionAreaTypeToClipExtentVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter != null)
            {
                return _converter;
            }
            _converter = new RegionAreaTypeToClipExtentVisibilityConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            // The binding must supply a KeyValuePair<string, int>, such as a combo item; any other
            // type makes this unboxing cast throw. Only the int Value is compared, and the string
            // Key is ignored.
            var rgnArea = (KeyValuePair<string, int>)value;

            // 0 is FullRaster, stop clip
            if (rgnArea.Value == (int)RegionArea.FullRaster)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
