/*
 * Maps a Visibility to a row height: 55 for Visible or Hidden and 0 for Collapsed; only one-way
 * binding is supported.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class VisibilityToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;
            int height = 0;

            // Hidden keeps its space, so it gets the same height as Visible.
            if (visibility == Visibility.Visible || visibility == Visibility.Hidden)
            {
                height = 55;
            }
            else if (visibility == Visibility.Collapsed)
            {
                height = 0;
            }
            
            return height;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
