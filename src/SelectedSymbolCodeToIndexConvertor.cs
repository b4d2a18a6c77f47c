/*
 * Binding converter between a symbol character and a zero-based index offset by 33, so character
 * code 33 maps to index 0. XAML uses it as a markup extension that returns one shared instance.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

#endregion

namespace TeltaTro.RasterEngine.UI.Controls
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [ValueConversion(typeof (char), typeof (int))]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifierContainsTypeName", MessageId = "int")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class SelectedSymbolCodeToIndexConvertor : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: '#' has code 35, giving index 2; a lone surrogate character would make
            // ConvertToUtf32 throw.
            return Char.ConvertToUtf32(((char) value).ToString(culture), 0) - 33;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inverse mapping: index 2 gives code 35, the character '#'.
            return (char) ((int) value + 33);
        }

        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Created on first use and never reset, so every XAML use shares the same converter.
            if (_converter == null)
            {
                _converter = new SelectedSymbolCodeToIndexConvertor();
            }
            return _converter;
        }
    }
}
