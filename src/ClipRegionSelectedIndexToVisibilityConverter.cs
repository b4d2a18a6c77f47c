/*
 * Shows the settings of one clip region type: Visible when the bound selected index (of the region
 * type list) is the index given to the constructor, Collapsed otherwise. A derived class names the
 * region type through that index and hands out its shared instance from ProvideValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public abstract class ClipRegionSelectedIndexToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private readonly int _index;

        protected ClipRegionSelectedIndexToVisibilityConverter(int index)
        {
            _index = index;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int && (int)value == _index ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
