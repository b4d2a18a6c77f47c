using System;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    ///     Converter which converts true false to Visibility.Visible or Visibility.Collapsed
    /// </summary>
    public class BoolToVisibilityConverter : BoolToValueConverter<Visibility>
    {
    }

    /// <summary>
    ///     Converter which converts true false to 1 or 0
    /// </summary>
    public class BoolToIntConverter : BoolToValueConverter<int>
    {
        public BoolToIntConverter()
        {
            TrueValue = 1;
            FalseValue = 0;
        }
    }
}
