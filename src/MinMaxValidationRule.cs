/*
 * Validates a typed minimum or maximum for the histogram band-pass. When validation is enabled,
 * the text is parsed as a double in the current thread culture. Under BreakType.Values it is
 * checked against MinValue and MaxValue, and under any other break type against 0 to 100. The
 * outcome goes both into the returned ValidationResult and into the public IsValid field.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Threading;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.PropertyGrid;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Validation Rule class for Min-Max Fields
    /// </summary>
    public class MinMaxValidationRule : ValidationRulesBase
    {
        /// <summary>
        /// True only after the most recent Validate call succeeded.
        /// </summary>
        public bool IsValid = false;

        public MinMaxValidationRule() : base()
        {
        }

        /// <summary>
        /// When false, Validate skips every check and reports success, so IsValid becomes true for
        /// any input.
        /// </summary>
        public bool EnableValidate { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public BreakType BandpassBreakType { get; set; }

        /// <summary>
        ///     Validates Min-Max Field based on BreakType Value
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double dblValue = 0;
            // Cleared first, so a failed validation does not keep an earlier success.
            IsValid = false;
            try
            {
                if (EnableValidate)
                {
                    if (((string)value).Length > 0)
                    {
                        dblValue = double.Parse((string)value,
                            System.Threading.Thread.CurrentThread.CurrentCulture);

                        // Only BreakType.Values uses the MinValue and MaxValue bounds; every other
                        // break type is treated as a 0 to 100 scale.
                        switch (BandpassBreakType)
                        {
                            case (BreakType.Values):
                                // Each bound is first formatted by
                                // DoubleTypeConverter.GetDisplayDoubleValue and then parsed back,
                                // so the comparison uses the bound as that formatting renders it
                                // rather than its raw value.
                                double maxValue =
                                    double.Parse(
                                        DoubleTypeConverter.GetDisplayDoubleValue(MaxValue, null),
                                        Thread.CurrentThread.CurrentCulture);
                                double minValue =
                                    double.Parse(
                                        DoubleTypeConverter.GetDisplayDoubleValue(MinValue, null),
                                        Thread.CurrentThread.CurrentCulture);
                                // Bounds are inclusive, so a value exactly equal to either bound
                                // passes.
                                if (dblValue < minValue || dblValue > maxValue)
                                {
                                    return new ValidationResult(false,
                                        Strings.ResourceManager.GetString("HistogramMinMaxvalidation"));
                                }
                                break;

                            default:
                                // For example, 100 passes and 100.5 fails under a percentage or
                                // percentile break type.
                                if (dblValue < 0 || dblValue > 100)
                                {
                                    return new ValidationResult(false,
                                        Strings.ResourceManager.GetString("HistogramMinMaxvalidation"));
                                }
                                break;
                        }
                    }
                    else
                    {
                        {
                            return
                                new ValidationResult(false,
                                    Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Unparsable text, a null value or a non-string value all end here with the same
                // invalid-number message that empty text gets.
                return
                    new ValidationResult(false, Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
            }
            IsValid = true;
            return new ValidationResult(true, null);
        }
    }
}
