using System.Globalization;
using System.Text.RegularExpressions;

namespace TeltaTro.RasterEngine.UI.Controls.Behaviors
{
    /// <summary>
    /// Restricts the text of a text box to decimal numbers in the current culture.
    /// </summary>
    public class DecimalTextBoxBehavior : NumericTextBoxBehavior
    {
        protected override bool MatchData(string data)
        {
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            Regex regex = new Regex(string.Format(IsNegativeAllowed ? "^-?(\\d*)([{0}]?)(\\d*)$" : "^(\\d*)([{0}]?)(\\d*)$", decimalSeparator));
            if (regex.IsMatch(data))
            {
                return true;
            }
            return false;
        }
    }
}
