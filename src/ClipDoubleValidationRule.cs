/*
 * Validates text typed into a property-grid field bound to a clip rectangle as a signed decimal
 * number, and copies each result into the edited view model's own error list. WPF bindings call
 * the three-argument Validate overload, which reaches the view model through the binding's
 * PropertyGridItem. On failure it records an error under the bound property name, and on success
 * it removes that entry, so the view model's error state follows each validation pass.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Clip rectangle double value validation
    /// </summary>
    public class ClipDoubleValidationRule : ValidationRule
    {
        /// <summary>
        /// Dummy override method
        /// </summary>
        /// <param name="value">value to validate</param>
        /// <param name="cultureInfo">culture info of curent thread</param>
        /// <returns>custom validation result</returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Always reports valid; the checking lives in the overload that receives the binding
            // expression.
            return new ValidationResult(true, null);
        }

        /// <summary>
        /// validation
        /// </summary>
        /// <param name="value">value to validate</param>
        /// <param name="cultureInfo">culture info of curent thread</param>
        /// <param name="bindingExpression">binding object</param>
        /// <returns>custom validation result</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase bindingExpression)
        {
            BindingExpression expression = bindingExpression as BindingExpression;
            string strValue = value as string;

            // Without a BindingExpression there is no source property name or view model to record
            // errors against, so the value is accepted.
            if (expression == null)
            {
                return new ValidationResult(true, null);
            }

            var objVm = ((PropertyGridItem)expression.DataItem).Instance as BaseVm;

            if ((ViewModels.CommonVM.RectangleRegionVm)expression.ResolvedSource == null || objVm == null)
            {
                return new ValidationResult(true, null);
            }

            try
            {
                if (String.IsNullOrEmpty(strValue))
                {
                    objVm.AddValidationError(expression.ResolvedSourcePropertyName, Resources.Strings.ValidationRules_Enter_Valid_Number );
                    return new ValidationResult(false, Resources.Strings.ValidationRules_Enter_Valid_Number);
                }

                double num;
                // The text is trimmed first because these styles allow no surrounding whitespace.
                // Only a leading sign and a decimal point are accepted, read in the current
                // thread's culture rather than the cultureInfo argument, so with a point-decimal
                // culture "-12.5" passes while "1,000" and "1e3" fail.
                if (!Double.TryParse(((string)value).Trim(), System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, Thread.CurrentThread.CurrentCulture, out num))
                {
                    objVm.AddValidationError(expression.ResolvedSourcePropertyName, Resources.Strings.ValidationRules_Enter_Valid_Number);
                    return new ValidationResult(false, Resources.Strings.ValidationRules_Enter_Valid_Number);
                }
            }
            catch
            {
                objVm.AddValidationError(expression.ResolvedSourcePropertyName, Resources.Strings.ValidationRules_Enter_Valid_Number);
                return new ValidationResult(false, Resources.Strings.ValidationRules_Enter_Valid_Number);
            }

            objVm.RemoveValidationError(expression.ResolvedSourcePropertyName);
            return new ValidationResult(true, null);
        }
    }
}
