/*
 * Shows a stored limit as text: Standard break types show the value as it is, and other types show
 * it times 100, so 0.25 becomes 25.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.PropertyGrid;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public class TextToValueConverter : MarkupExtension, IMultiValueConverter
	{
		private BreakType _currentBreakType;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Each use gets its own converter, which keeps the break type of its own binding.
			return this;
		}

		public object Convert(object[] values, Type targetType, object parameter,
			CultureInfo culture)
		{
			
			var limitsVal = (double)values[0];
			// The break type is kept so ConvertBack can undo the scaling. ConvertBack therefore
			// relies on an earlier Convert on the same instance, and it returns the break type
			// unchanged as the second value.
			_currentBreakType = (BreakType)values[1];
			if (!_currentBreakType.Equals(BreakType.Standard))
			{
				limitsVal *= 100;
			}
			return (new DoubleTypeConverter()).Convert(limitsVal, targetType, parameter, culture);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
			CultureInfo culture)
		{
			var sourceVal = Double.Parse((string)value);
			return new object[]
			{
				_currentBreakType.Equals(BreakType.Standard) ? sourceVal : sourceVal / 100,
				_currentBreakType
			};
		}
	}
}
