using System;
using TeltaTro.RasterEngine.UI.Models;
using System.Windows.Controls;
using System.Windows.Data;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class EditableGroupNameConverter : IMultiValueConverter
    {
        private ClassifiedGridLegend legendItems;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length >= 3 && values[2] is ClassifiedGridLegend)
            {
                legendItems = values[2] as ClassifiedGridLegend;
                return legendItems.GroupName;
            }
            return string.Empty;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            string groupName = string.Empty;
            if (legendItems != null)
            {
                groupName = legendItems.GroupName;
            }

            return new object[] { groupName, value, Binding.DoNothing };
        }
    }
}
