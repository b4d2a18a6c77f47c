/*
 * Validates a bandpass cut-off row as a whole: it reads the edited lower and upper strings from
 * the binding group, parses them, and checks them against a range that depends on the cut-off
 * type. Checks run in a fixed order and the first failure returns its localized message, so a
 * non-numeric lower value is reported before anything about the upper one.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.Resources;


namespace TeltaTro.RasterEngine.UI.Controls
{
	public class BandPassValidationRule : ValidationRule
	{
		public override ValidationResult Validate(object value,
		CultureInfo cultureInfo)
		{

			var group = (BindingGroup)value;
			var item = (BandpassCutOff)group.Items[0];
			double lower;
			bool isLowerNumber = double.TryParse((string)group.GetValue(item, "LowerValue"), out lower);

			double upper;
			bool isUpperNumber = double.TryParse((string)group.GetValue(item, "UpperValue"), out upper);

			if (!isLowerNumber)
			{
				return new ValidationResult(false,
					Strings.ResourceManager.GetString("ErrorMessage_BandPass_InvalidValue"));
			}
			// For StandardDeviation and MinMax the range is a percent scale from 0 to 100 that
			// replaces the item's own Min and Max. For example, lower 5 and upper 120 under MinMax
			// fail the upper > max check with range 0 to 100.
			var min = double.Parse(item.Min.ToString());
			if (item.BandPassCutOffType == BreakType.StandardDeviation || item.BandPassCutOffType == BreakType.MinMax)
			{
				min = 0;
			}
			var max = double.Parse(item.Max.ToString());
			if (item.BandPassCutOffType == BreakType.StandardDeviation || item.BandPassCutOffType == BreakType.MinMax)
			{
				max = 100;
			}
			if (lower < min)
			{
				return new ValidationResult(false,
				   string.Format(Strings.ResourceManager.GetString("ErrorMessage_BandPass_ValidRange"), min, max));
			}
			if (!isUpperNumber)
			{
				return new ValidationResult(false,
				   Strings.ResourceManager.GetString("ErrorMessage_BandPass_InvalidValue"));
			}
			if (lower > upper)
			{
				return new ValidationResult(false,
				   Strings.ResourceManager.GetString("ErrorMessage_BandPass_InvalidRange"));
			}
			if (upper > max)
			{

				return new ValidationResult(false,
				   string.Format(Strings.ResourceManager.GetString("ErrorMessage_BandPass_ValidRange"), min, max));
			}
			return ValidationResult.ValidResult;
		}
	}
}
