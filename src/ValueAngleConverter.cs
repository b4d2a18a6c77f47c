/*
 * Maps the value's position between minimum and maximum onto degrees: value 25 in 0 to 100 gives
 * 0.25 * 360 = 90. Out-of-range values go below 0 or above 360. The binding is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class ValueAngleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var value = (double)values[0];
            var minimum = (double)values[1];
            var maximum = (double)values[2];

            // Equal bounds leave no range to turn through.
            return maximum == minimum ? 0.0 : ((value - minimum) / (maximum - minimum)) * 360;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
