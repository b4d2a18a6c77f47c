/*
 * Blocks typed or pasted text in a TextBox when the text that would result is not an accepted
 * whole number. The attach step hooks the preview-input and paste handlers, and both pass the new
 * content to Validate. Validate builds the full text as it would look after the edit and hands it
 * to the virtual MatchData, which subclasses can replace with their own pattern. Bounds and the
 * sign rule come from the MinVal, MaxVal and IsNegativeAllowed dependency properties.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace TeltaTro.RasterEngine.UI.Controls.Behaviors
{
    /// <summary>
    /// Restricts the text of a text box to whole numbers within an optional range.
    /// </summary>
    public class NumericTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Defaults to null, meaning no lower bound; the same holds for MaxVal.
        /// </summary>
        public static readonly DependencyProperty MinValProperty = DependencyProperty.Register("MinVal", typeof(double?), typeof(NumericTextBoxBehavior), new PropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty MaxValProperty = DependencyProperty.Register("MaxVal", typeof(double?), typeof(NumericTextBoxBehavior), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Defaults to true, so a leading minus is accepted unless a binding turns it off.
        /// </summary>
        public static readonly DependencyProperty IsNegativeAllowedProperty = DependencyProperty.Register("IsNegativeAllowed", typeof(bool), typeof(NumericTextBoxBehavior), new PropertyMetadata(true));

        public double? MinVal
        {
            get { return (double?)GetValue(MinValProperty); }
            set { SetValue(MinValProperty, value); }
        }

        public double? MaxVal
        {
            get { return (double?)GetValue(MaxValProperty); }
            set { SetValue(MaxValProperty, value); }
        }

        public bool IsNegativeAllowed
        {
            get { return (bool)GetValue(IsNegativeAllowedProperty); }
            set { SetValue(IsNegativeAllowedProperty, value); }
        }

        protected override void OnAttached()
        {
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            DataObject.AddPastingHandler(AssociatedObject, OnClipboardPaste);
        }

        /// <summary>
        /// Removes exactly the handlers added in OnAttached, so a detached behavior no longer
        /// filters the box.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            DataObject.RemovePastingHandler(AssociatedObject, OnClipboardPaste);
        }

        private void OnClipboardPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Yields null when the data in the applied format is not a string, and null or empty
            // pastes go through unchecked.
            string pastedText = e.SourceDataObject.GetData(e.FormatToApply) as string;
            if (!string.IsNullOrEmpty(pastedText) && !Validate(pastedText))
            {
                e.CancelCommand();
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed characters before they reach the text.
            if (!Validate(e.Text))
            {
                e.Handled = true;
            }
        }

        private bool Validate(string newContent)
        {
            string resultText = string.Empty;
            // With a selection, the new content replaces the selected range; otherwise it is
            // inserted at the caret. Example: text "123" with the caret at 1 and "9" typed gives
            // "1923".
            if (!string.IsNullOrEmpty(AssociatedObject.SelectedText))
            {
                string before = AssociatedObject.Text.Substring(0, AssociatedObject.SelectionStart);
                string after = AssociatedObject.Text.Substring(AssociatedObject.SelectionStart + AssociatedObject.SelectionLength, AssociatedObject.Text.Length - (AssociatedObject.SelectionStart + AssociatedObject.SelectionLength));
                resultText = before + newContent + after;
            }
            else
            {
                string before = AssociatedObject.Text.Substring(0, AssociatedObject.CaretIndex);
                string after = AssociatedObject.Text.Substring(AssociatedObject.CaretIndex, AssociatedObject.Text.Length - AssociatedObject.CaretIndex);
                resultText = before + newContent + after;
            }
            return MatchData(resultText);
        }

        protected virtual bool MatchData(string data)
        {
            // A result of exactly "NULL" passes. Typed letter by letter it fails at "N", so it can
            // arrive only as one insertion such as a paste.
            if (!string.IsNullOrEmpty(data) && data == "NULL")
            {
                return true;
            }

            // Both patterns match "" and a lone "-", so a cleared box and a started negative
            // number are allowed.
            Regex regex = new Regex(IsNegativeAllowed ? "^-?(\\d*)$" : "^(\\d*)$");
            if (regex.IsMatch(data))
            {
                long value = 0L;
                // TryParse fails on "" and "-", leaving value 0, and those pass because nothing
                // remains after trimming the minus. Digits that overflow long are rejected.
                if (!long.TryParse(data, out value) && data.TrimStart('-').Length > 0)
                {
                    return false;
                }
                if (MaxVal.HasValue && value > MaxVal.Value)
                {
                    return false;
                }
                // Caps accepted values at 4294967295 even when MaxVal is unset.
                if (value > uint.MaxValue)
                {
                    return false;
                }
                // A number below the minimum may still reach it through the digits typed next, unless
                // it is negative or one more digit would pass the maximum.
                if (MinVal.HasValue && value < MinVal.Value && (value < 0 || value * 10 > (MaxVal ?? uint.MaxValue)))
                {
                    // Example with MinVal 10 and MaxVal 100: "5" passes because 50 does not exceed
                    // 100. "-5" fails because it is negative. With MaxVal 40, "5" fails because 50
                    // exceeds 40.
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
