/*
 * A XAML markup extension and value converter that hands out one shared instance and turns a file
 * path into its name with the converter parameter appended after an underscore, using
 * AppendSuffixToFileName. A null or empty path passes through unchanged, and ConvertBack returns
 * the edited text as it is.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;
    using TeltaTro.RasterEngine.UI.Helpers;

    /// <summary>
    /// Converts file path to editable filename (appended number). 
    /// Used for rename cell in grid table.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class FilePathToEditableFileNameConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue call and reused by every XAML use after that.
        /// </summary>
        static IValueConverter _converter = null;

        /// <summary>
        /// Provide converter instance for xaml
        /// </summary>
        /// <returns>converter instance</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
                _converter = new FilePathToEditableFileNameConverter();
            return _converter;
        }

        /// <summary>
        /// Converter class used to alter the path conversions based on the format
        /// Method to perform the conversion using the file path (string) and alias name (string)
        /// </summary>
        /// <param name="value">file path.</param>
        /// <param name="targetType">unused.</param>
        /// <param name="parameter">alias name.</param>
        /// <param name="culture">unused.</param>
        /// <returns>File Name with the alias name.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both the value and the parameter are cast to string, so any other type throws
            // InvalidCastException.
            if (!string.IsNullOrEmpty((string)value))
            {
                return ((string)value).AppendSuffixToFileName((string)parameter, "_");
            }
            return value;
        }

        /// <summary>
        /// Convert back is nor required in this case
        /// </summary>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the edited text untouched, so the binding source receives exactly what the
            // user typed.
            return value;
        }
    }
}
