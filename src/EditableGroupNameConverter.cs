/*
 * Shows the group name of the legend item passed as values[2] and keeps that item in a field.
 * ConvertBack can then return its group name with the edited value, leaving the third source
 * unchanged.
 */
using System;
using TeltaTro.RasterEngine.UI.Models;
using System.Windows.Controls;
using System.Windows.Data;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class EditableGroupNameConverter : IMultiValueConverter
    {
        /// <summary>
        /// Holds the legend item from the most recent successful Convert call, and stays null until
        /// one happens.
        /// </summary>
        private ClassifiedGridLegend legendItem;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length >= 3 && values[2] is ClassifiedGridLegend)
            {
                legendItem = values[2] as ClassifiedGridLegend;
                return legendItem.GroupName;
            }
            return string.Empty;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            string groupName = string.Empty;
            if (legendItem != null)
            {
                groupName = legendItem.GroupName;
            }

            // The group name is empty if Convert never saw a legend item, and Binding.DoNothing
            // leaves the third source untouched.
            return new object[] { groupName, value, Binding.DoNothing };
        }
    }
}
