/*
 * Formats line-of-sight points, plain WPF points and raster cross-section samples as display
 * strings. The binding's ConverterParameter names the field to show. Convert picks the overload
 * based on the runtime type of the value, and each public GetDataValue overload can also be called
 * directly. ConvertBack parses edited text back into a double using the current culture.
 */
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.PropertyGrid;
using TeltaTro.RasterEngine.UI.Resources;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class LineOfSightPointTypeConverter : MarkupExtension, IValueConverter
    {
        private static IValueConverter _converter;
        public static Func<Tuple<bool, int>> DecimalPrecision = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Creates one shared instance the first time it is needed and returns that same
            // instance every time after.
            return _converter ?? (_converter = new LineOfSightPointTypeConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of none of the three types, including null, produces an empty string.
            if (value is LineOfSightPoint)
            {
                return GetDataValue((LineOfSightPoint)value, parameter);
            }
            if (value is Point)
            {
                return GetDataValue((Point)value, parameter);
            }
            if (value is RasterCrossSection)
            {
                return GetDataValue((RasterCrossSection)value, parameter);
            }

            return string.Empty;
        }

        public static string GetDataValue(RasterCrossSection value, object parameter = null)
        {
            // Stays null when no parameter is given, while an unknown parameter name produces an
            // empty string.
            string result = null;
            if (parameter != null)
            {
                var param = System.Convert.ToString(parameter);
                switch (param)
                {
                    case "X": result = DoubleTypeConverter.GetDisplayDoubleValue(value.X); break;
                    case "Y": result = DoubleTypeConverter.GetDisplayDoubleValue(value.Y); break;
                    case "PointStatus":
                        // For a point that is not valid, the localized name of its status is shown
                        // instead of the sample value.
                        if (value.PointStatus != PointStatus.Valid)
                        {
                            result = Strings.ResourceManager.GetString(value.PointStatus.ToString());
                            break;
                        }
                        result = DoubleTypeConverter.GetDisplayDoubleValue(value.Value);
                        break;
                    default:
                        result = string.Empty;
                        break;
                }
            }

            return result;
        }

        public static string GetDataValue(LineOfSightPoint value, object parameter = null)
        {
            string result = null;
            if (parameter != null)
            {
                var param = System.Convert.ToString(parameter);
                switch (param)
                {
                    case "X": result = DoubleTypeConverter.GetDisplayDoubleValue(value.X_Coord); break;
                    case "Y": result = DoubleTypeConverter.GetDisplayDoubleValue(value.Y_Coord); break;
                    // For line-of-sight points, the "PointStatus" parameter shows the numeric
                    // Value, not a status name.
                    case "PointStatus": result = DoubleTypeConverter.GetDisplayDoubleValue(value.Value); break;
                    case "OffsetRequired": result = DoubleTypeConverter.GetDisplayDoubleValue(value.OffsetRequired); break;
                    // Prints the bool as "True" or "False", without localization.
                    case "IsVisible": result = value.Visible.ToString(); break;
                    default:
                        result = string.Empty;
                        break;
                }
            }

            return result;
        }

        public static string GetDataValue(Point value, object parameter = null)
        {
            string result = null;
            if (parameter != null)
            {
                var param = System.Convert.ToString(parameter);
                switch (param)
                {
                    case "X": result = DoubleTypeConverter.GetDisplayDoubleValue(value.X); break;
                    case "Y": result = DoubleTypeConverter.GetDisplayDoubleValue(value.Y); break;
                    default:
                        result = string.Empty;
                        break;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value as string))
            {
                double actualValue;
                // Allows a sign, a decimal point and an exponent, but rejects thousands separators
                // and surrounding whitespace. For example, "-1.5E3" parses to -1500 under a
                // culture that uses a period as its decimal separator.
                if (double.TryParse(((string)value), System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent, System.Threading.Thread.CurrentThread.CurrentCulture, out actualValue))
                {
                    return actualValue;
                }
            }

            // When the text is empty or does not parse, a message string is returned instead of a
            // number.
            return "Please enter a valid value";
        }
    }
}
