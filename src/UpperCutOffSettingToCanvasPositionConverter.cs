/*
 * Converts the upper band-pass cut-off and its break type into an x coordinate on the histogram
 * canvas, and converts a dragged x position back into a cut-off value. Both directions go through
 * HistogramPointsManager. Convert stores the break type in a field that ConvertBack reads, so
 * ConvertBack uses the break type from the latest Convert call, or the field's default value if
 * Convert has not run yet.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class UpperCutOffSettingToCanvasPositionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Set by Convert and read by ConvertBack; this is the only state shared between the two
        /// directions.
        /// </summary>
        private BreakType _breakType;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is double)
            {
                var value = (double)values[0];
                _breakType = (BreakType)values[1];
                return HistogramPointsManager.GetXCoordinate(value, _breakType);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value != null && !double.IsNaN((double)value))
            {
                var binPoint = HistogramPointsManager.GetBinPoint((double)value);
                double cutOffValue = 0;
                // The upper cut-off takes the top edge of the bin under the position, while
                // percentile uses the same value as the lower converter. A missing bin point gives
                // 0.
                switch (_breakType)
                {
                    case BreakType.Values:
                        cutOffValue = binPoint?.TopValue ?? 0;
                        break;
                    case BreakType.Percentage:
                        cutOffValue = binPoint?.TopPercentage ?? 0;
                        break;
                    case BreakType.Percentile:
                        cutOffValue = binPoint?.Percentile ?? 0;
                        break;
                }
                // The break type goes back as a double in the second slot, alongside the cut-off
                // in the first.
                return new object[] { cutOffValue, (double)_breakType };
            }
            return null;
        }
    }
}
