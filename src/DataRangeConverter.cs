/*
 * Multi-value converter, handed out as one shared static instance, that gives the value bound as
 * the lower or upper bound of a range for a break type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Models;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public class DataRangeConverter : MarkupExtension, IMultiValueConverter
	{
		private static IMultiValueConverter _converter;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _converter ?? (_converter = new DataRangeConverter());
		}

		public object Convert(object[] values, Type targetType, object parameter,
			CultureInfo culture)
		{
			var breakType = (BreakType) values[0];
			var source = (double) values[1];
			if (breakType.Equals(BreakType.Standard))
			{
				return source;
			}
		
			// Non-Standard types use a percent scale: parameter "L" yields 0, "U" yields 100, and
			// any other parameter yields null.
			return (string) parameter == "L" ? (object) 0d : (string) parameter == "U" ? (object) 100d : null;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
			CultureInfo culture)
		{
			return null;
		}


	}
}
