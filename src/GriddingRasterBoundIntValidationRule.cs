/*
 * Validates text typed into a property-grid field bound to a raster-bound view model as a
 * non-negative whole number, and keeps the edited view model's error list in step. The
 * three-argument Validate overload, which WPF bindings call, finds the view model through the
 * binding's PropertyGridItem. It adds an error under the bound property name when the text is
 * empty or unparsable, and removes it once the text parses.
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
    /// Gridding rasterbound int validation
    /// </summary>
    public class GriddingRasterBoundIntValidationRule : ValidationRule
    {
        /// <summary>
        /// Dummy Validate method
        /// </summary>
        /// <param name="value">value to be validated</param>
        /// <param name="cultureInfo">culture info of thread</param>
        /// <returns>validation result</returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Always reports valid; the actual check is in the overload that receives the binding
            // expression.
            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Actual validation
        /// </summary>
        /// <param name="value">value to be validated</param>
        /// <param name="cultureInfo">culture info of thread</param>
        /// <param name="bindingExpression">BindingExpressionBase</param>
        /// <returns>validation result</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase bindingExpression)
        {
            BindingExpression expression = bindingExpression as BindingExpression;
            string strValue = value as string;

            if (expression == null)
            {
                return new ValidationResult(true, null);
            }

            var objVm = ((PropertyGridItem)expression.DataItem).Instance as ValidatableViewModel;

            // Without a raster-bound source or a validatable view model there is nowhere to record
            // errors, so the value is accepted.
            if ((ViewModels.GriddingRasterBoundVm)expression.ResolvedSource == null || objVm == null)
            {
                return new ValidationResult(true, null);
            }

            try
            {
                if (String.IsNullOrEmpty(strValue))
                {
                    objVm.AddValidationError(expression.ResolvedSourcePropertyName, Resources.Strings.ValidationRules_Enter_Valid_Number);
                    return new ValidationResult(false, Resources.Strings.ValidationRules_Enter_Valid_Number);
                }

                uint num;
                // NumberStyles.None accepts digits only, after trimming: "42" and " 42 " pass,
                // while "-1", "+5", "1.0" and "4294967296" (above uint.MaxValue) fail.
                if (!uint.TryParse(((string)value).Trim(), System.Globalization.NumberStyles.None, Thread.CurrentThread.CurrentCulture, out num))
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

            // Reached only after a successful parse, clearing any error an earlier failed edit
            // left under this property name.
            objVm.RemoveValidationError(expression.ResolvedSourcePropertyName);
            return new ValidationResult(true, null);
        }
    }
}
