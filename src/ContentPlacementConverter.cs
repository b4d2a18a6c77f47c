/*
 * Converts a ContentPlacement, one of nine positions in a 3×3 grid, into the horizontal or
 * vertical alignment that places content there. Each converter is a markup extension, so XAML can
 * use it inline, and it returns one shared static instance. Conversion works in one direction
 * only.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [ValueConversion(typeof(ContentPlacement), typeof(HorizontalAlignment))]
    public class ContentPlacementToHoriZontalAlignmentConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// The instance is created the first time ProvideValue is called and is then reused by
        /// every XAML use.
        /// </summary>
        private static IValueConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new ContentPlacementToHoriZontalAlignmentConverter();
            }
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is an unboxing cast, so a null value or a value of another type throws.
            ContentPlacement cp = (ContentPlacement)value;
            switch (cp)
            {
                case ContentPlacement.BottomLeft:
                case ContentPlacement.MiddleLeft:
                case ContentPlacement.TopLeft:
                    return HorizontalAlignment.Left;
                case ContentPlacement.BottomCenter:
                case ContentPlacement.MiddleCenter:
                case ContentPlacement.TopCenter:
                    return HorizontalAlignment.Center;
                // The right-hand column, and any value not listed above, falls through to Right.
                default:
                    return HorizontalAlignment.Right;
            }
        }

        /// <summary>
        /// There is no reverse mapping, so the converter can only be bound one way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(ContentPlacement), typeof(VerticalAlignment))]
    public class ContentPlacementToVerticalAlignmentConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new ContentPlacementToVerticalAlignmentConverter();
            }
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in the horizontal converter, a null value or a value of another type throws here.
            ContentPlacement cp = (ContentPlacement)value;
            switch (cp)
            {
                case ContentPlacement.BottomLeft:
                case ContentPlacement.BottomCenter:
                case ContentPlacement.BottomRight:
                    return VerticalAlignment.Bottom;
                case ContentPlacement.MiddleLeft:
                case ContentPlacement.MiddleCenter:
                case ContentPlacement.MiddleRight:
                    return VerticalAlignment.Center;
                // TopLeft, TopCenter, TopRight and any unlisted value map to Top.
                default:
                    return VerticalAlignment.Top;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
