/*
 * Supplies the list of color stretch options, removing user-specified ones when the render style
 * is single-band greyscale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.Models;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Multi Value Converter to obtain the ColorStretchInfoList ItemSource for the Color Stretch Menu Control
    /// </summary>
    public class ColorStretchSourceConverter : MarkupExtension, IMultiValueConverter
    {
        private ColorStretchSourceConverter converter;

        /// <summary>
        /// Creates one converter on first use and reuses it for this extension instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new ColorStretchSourceConverter();
            }
            return converter;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the option list in values[0] and the render style in values[1]; for
            // SingleBandGreyScale it returns a new list without UserSpecified transforms,
            // otherwise the original list object.
            if (((RenderStyleType)values[1]).Equals(RenderStyleType.SingleBandGreyScale))
            {
                return ((IList<ColorStretchInfo>)values[0]).Where(x => !x.DataTransformType.Equals(DataTransformMethodType.UserSpecified)).ToList();
            }
            else
            {
                return values[0];
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Nothing is converted back; null is returned.
            return null;
        }
    }
}
