using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Validation rule to check if a double value in the StretchToolControlUC textbox is valid.
    /// </summary>
    public class GenericDoubleValidationRule : ValidationRule
    {
        /// <summary>
        /// overriding abstract in order to create a new one with the additional BindingExpressionBase parameter
        /// </summary>
        /// <param name="value">double value of the textbox</param>
        /// <param name="cultureInfo">culture</param>
        /// <returns>a valid object</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Validates the double value of the textbox (in the UC) to see if it contains a non numeric value.
        /// If there is an exception, it sets the HasError property of the corresponding vm's property and returns
        /// an invalid object. Otherwise it sets the HasError property to false and returns a valid object.  
        /// </summary>
        /// <param name="value">double value of the textbox</param>
        /// <param name="cultureInfo">culture</param>
        /// <param name="bindingExpression">data bind of the textbox</param>
        /// <returns></returns>
        public override ValidationResult Validate(object value,
            CultureInfo cultureInfo, BindingExpressionBase bindingExpression)
        {
            var expression = bindingExpression as BindingExpression;
            var viewModel = expression.ResolvedSource as BaseVm;
            try
            {
                if (((string)value).Length > 0)
                    double.Parse((string)value, System.Threading.Thread.CurrentThread.CurrentCulture);
            }
            catch (System.Exception)
            {
                if (viewModel != null)
                    viewModel.HasError = true;
                return new ValidationResult(false, Resources.Strings.ResourceManager.GetString("ErrorMessage_InvalidNumber"));
            }

            if (viewModel != null)
                viewModel.HasError = false;
            return new ValidationResult(true, null);
        }
    }
}
