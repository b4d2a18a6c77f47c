/*
 * Validates text as a number in the current thread's culture and copies the outcome into the bound
 * source's HasError flag when that source is a BaseVm.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Globalization;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class FilterDoubleValidationRule : ValidationRule
    {
        /// <summary>
        /// Accepts every value; the real check is in the overload that also receives the binding
        /// expression.
        /// </summary>
        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return new System.Windows.Controls.ValidationResult(true, null);
        }
        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase bindingExpression)
        {
            // bindingExpression must be a BindingExpression or this cast throws. A source that is
            // not a BaseVm only skips the flag update.
            var context = ((System.Windows.Data.BindingExpression)bindingExpression).ResolvedSource as BaseVm;
            try
            {
                var val = (string)value;
                // An empty string counts as valid. A null or non-string value throws here and is
                // reported as invalid.
                if (val.Length > 0)
                {
                    // Parsing uses the thread's culture rather than cultureInfo, and the parsed
                    // number is thrown away; only whether the parse throws matters.
                    double.Parse(val, System.Threading.Thread.CurrentThread.CurrentCulture);
                }
            }
            catch (System.Exception)
            {
                if (context != null)
                {
                    context.HasError = true;
                }

                return new System.Windows.Controls.ValidationResult(false, Strings.ErrorMessage_InvalidNumber);
            }

            if (context != null)
            {
                context.HasError = false;
            }

            return new System.Windows.Controls.ValidationResult(true, null);
        }
    }
}
