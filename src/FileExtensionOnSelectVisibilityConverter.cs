using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Converter for file Extension Visibility .
    /// </summary>
    public class FileExtensionOnSelectVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converter for file Extension Visibility .
        /// </summary>
        /// <param name="values">grid file properties.</param>
        /// <param name="targetType">target type.</param>
        /// <param name="parameter">command parameter.</param>
        /// <param name="culture">curretn culture info.</param>
        /// <returns>Either Visible or collapsed based on the nullity of the property</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Count() == 2 && values[0] is bool && values[1] is FileTypeToExtensionEnum)
            {
                bool isNotNullProperty = (bool)values[0];
                if (isNotNullProperty)
                {
                    FileTypeToExtensionEnum fileType = (FileTypeToExtensionEnum)values[1];
                    if (fileType == FileTypeToExtensionEnum.All)
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// ConvertBack. not implemented.
        /// </summary>
        /// <param name="value">grid file properties.</param>
        /// <param name="targetTypes">target types.</param>
        /// <param name="parameter">command parameter.</param>
        /// <param name="culture">current culture info.</param>
        /// <returns>Not Implemented.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
