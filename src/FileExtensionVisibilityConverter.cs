using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// File Extension Visibility Converter.
    /// </summary>
    public class FileExtensionVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert for file Extension Visibility.
        /// </summary>
        /// <param name="value">grid file properties.</param>
        /// <param name="targetType">target type.</param>
        /// <param name="parameter">command parameter.</param>
        /// <param name="culture">current culture info.</param>
        /// <returns>Either Visible or collapsed based on the nullity of the property</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is FileTypeToExtensionEnum && (FileTypeToExtensionEnum)value == FileTypeToExtensionEnum.All)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        /// <summary>
        /// ConvertBack. throws exception, not implemented fearure.
        /// </summary>
        /// <param name="value">grid file properties.</param>
        /// <param name="targetType">target type.</param>
        /// <param name="parameter">command parameter.</param>
        /// <param name="culture">current culture info.</param>
        /// <returns>Not Implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
