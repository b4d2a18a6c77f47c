/*
 * A text box that keeps the full decimal value in ActualText and shows a rounded copy in Text.
 * While it has focus it shows the full value. When focus leaves, a text that parses as a number
 * becomes the new ActualText and the display is rounded again. Text that does not parse marks the
 * ActualText binding as invalid. The number of decimal places comes from the length of
 * TextDisplayFormat.
 */
using System.Windows;
using System.Windows.Controls;
using TeltaTro.RasterEngine.UI.PropertyGrid;
using System.Globalization;

namespace TeltaTro.RasterEngine.UI.Controls
{
    internal class DecimalTextBox : TextBox
    {
        /// <summary>
        /// Defines the actual text and the format which should be displayed in the text box
        /// </summary>
        public static string ActualTextDisplayFormat = "{0:0.###}";
        /// <summary>
        /// Only the length of this string is used. Its six fixed characters are "{0:0." and "}", so
        /// each extra character adds one decimal place: "{0:0.##}" gives 2 and "{0:0.###}" gives 3.
        /// </summary>
        public string TextDisplayFormat = "{0:0.##}";

        /// <summary>
        /// The actual Text Dependency Property
        /// </summary>
        public static readonly DependencyProperty ActualTextProperty =
            DependencyProperty.Register("ActualText", typeof(string), typeof(DecimalTextBox), new PropertyMetadata(string.Empty, OnActualTextChanged), OnActualTextValidateCallback);

        /// <summary>
        /// The actual text's format Dependency Property
        /// </summary>
        public static readonly DependencyProperty ActualTextFormatProperty =
            DependencyProperty.Register("ActualTextFormat", typeof(string), typeof(DecimalTextBox), new PropertyMetadata(string.Empty, OnActualTextFormatChanged));

        /// <summary>
        /// Gets or sets the actual text property value
        /// </summary>
        public string ActualText
        {
            get { return (string)GetValue(ActualTextProperty); }
            set { SetValue(ActualTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the actual text's format property value
        /// </summary>
        public string ActualTextFormat
        {
            get { return (string)GetValue(ActualTextFormatProperty); }
            set { SetValue(ActualTextFormatProperty, value); }
        }

        /// <summary>
        /// Text first gets the raw value. It is replaced with the rounded value only when the raw
        /// value parses, so text that does not parse is shown unchanged.
        /// </summary>
        private static void OnActualTextChanged(DependencyObject reference, DependencyPropertyChangedEventArgs e)
        {
            var box = reference as DecimalTextBox;
            if (null == box) return;

            box.Text = e.NewValue as string;
            double val;
            string result = box.Text;

            if (!double.TryParse(result, out val))
            {
                return;
            }
            // For example, a format of "{0:0.##}" has length 8, which gives precision 2. An empty
            // or short format gives 0.
            var precision = box.TextDisplayFormat.Length - 6 > 0 ? box.TextDisplayFormat.Length - 6 : 0;
            result = NumberExtension.RoundedDoubleNumber(val, precision).ToString(CultureInfo.CurrentCulture);
            box.Text = result;
        }

        private static void OnActualTextFormatChanged(DependencyObject reference, DependencyPropertyChangedEventArgs e)
        {
            // A null format counts as the empty one, the property's default.
            ((DecimalTextBox)reference).TextDisplayFormat = e.NewValue as string ?? string.Empty;
        }

        /// <summary>
        /// Parses with the current culture, so "1,5" passes under a culture whose decimal separator
        /// is a comma.
        /// </summary>
        private static bool OnActualTextValidateCallback(object value)
        {
            if (value == null)
            {
                return false;
            }

            if ((string)value == string.Empty)
            {
                return true;
            }

            double val;
            return double.TryParse((string)value, out val);
        }

        public DecimalTextBox()
        {
            MinHeight = 25;
            GotFocus += DecimalTextBox_GotFocus;
            LostFocus += DecimalTextBox_LostFocus;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// The rule always fails. It exists only to supply the rule and message for a
        /// ValidationError that is raised by hand.
        /// </summary>
        private sealed class DecimalValidationRule : ValidationRule
        {
            /// <inheritdoc />
            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                return new ValidationResult(false, TeltaTro.RasterEngine.UI.Resources.Strings.ResourceManager.GetString("NumericTextBox_Enter_Valid_Number"));
            }
        }

        private void DecimalTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            SetFormattedText();
        }

        private void DecimalTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Editing starts from the value that is actually stored, not from the rounded display.
            Text = ActualText; // To retain the original value when user click on the text box
        }

        private void SetFormattedText()
        {
            double result;
            string txt = Text;
            if (double.TryParse(txt, out result))
            {
                // Set the actual text if valid
                SetCurrentValue(ActualTextProperty, txt);
                var precision = TextDisplayFormat.Length - 6 > 0 ? TextDisplayFormat.Length - 6 : 0;
                txt = NumberExtension.RoundedDoubleNumber(result, precision).ToString(CultureInfo.CurrentCulture);
                // Text is rounded only after ActualText has taken the full value, so no precision
                // is lost in the stored value.
                Text = txt; // To avoid binding error
                bool isValid = true;
                var expr = GetBindingExpression(ActualTextProperty);
                if (expr != null)
                {
                    // A validation error already raised by the binding overrides the local parse
                    // result.
                    isValid = expr.ValidationError == null;
                }
                UpdateValidationMark(isValid);
            }
            else
            {
                UpdateValidationMark(false);
            }
        }

        /// <summary>
        /// Without a binding on ActualText there is nothing to mark, so a text box with no binding
        /// never shows an error.
        /// </summary>
        private void UpdateValidationMark(bool isValid)
        {
            if (isValid)
            {
                var expr = GetBindingExpression(ActualTextProperty);
                if (expr != null)
                    Validation.ClearInvalid(expr);
            }
            else
            {
                var expr = GetBindingExpression(ActualTextProperty);
                if (expr == null)
                    return;
                var valError = new ValidationError(new DecimalValidationRule(), expr, "errorContent", new System.Exception("errorContent"));
                Validation.MarkInvalid(expr, valError);
            }
        }

    }
}
