/*
 * Validates text typed for a bin count by parsing it as an unsigned integer in the current thread
 * culture and checking it against the upper bound MaxCount. Validate returns a ValidationResult
 * and also records the outcome in the public IsValid field, which stays false unless the last call
 * passed.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Threading;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Validates that the count lies between 0 and MaxCount
    /// </summary>
    public class MaxCountRule : ValidationRulesBase
    {
        /// <summary>
        /// True only after the most recent Validate call succeeded.
        /// </summary>
        public bool IsValid = false;

        public MaxCountRule() : base()
        {
        }

        public uint MaxCount { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            uint binCount = 0;
            // Cleared first, so a failed validation does not keep an earlier success.
            IsValid = false;
            try
            {
                // A null or non-string value throws here, and the catch below turns that into the
                // generic invalid-value message.
                if (((string)value).Length > 0)
                {
                    // Negative or non-numeric text makes uint.Parse throw, so it also ends in the
                    // catch block rather than the range message.
                    binCount = uint.Parse((string)value, System.Threading.Thread.CurrentThread.CurrentCulture);
                    if (binCount < 0 || binCount > MaxCount)
                    {
                        // For example, with MaxCount 10 the text "12" gets the range message
                        // filled with 0 and 10.
                        return new ValidationResult(false,
                            string.Format(Strings.ResourceManager.GetString("ErrorMessage_BandPass_ValidRange"), 0,
                                MaxCount));
                    }
                }
                else 
                {
                    return new ValidationResult(false, Strings.ResourceManager.GetString("Error_EmptyString"));
                }
            }
            catch (Exception)
            {
                return new ValidationResult(false, Strings.ResourceManager.GetString("ValidationRules_Invalid_Value"));
            }
            IsValid = true;
            return new ValidationResult(true, null);
        }
    }
}
