/*
 * Supplies a visibility converter for clip region index 0, passed to the base constructor. When
 * used as a markup extension, every use returns one shared instance, created the first time
 * ProvideValue runs.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class RectIndexToVisibilityConverter : ClipRegionSelectedIndexToVisibilityConverter
    {
        /// <summary>
        /// Static, so the cached converter is shared by all instances of this class.
        /// </summary>
        private static IValueConverter _converter;

        public RectIndexToVisibilityConverter()
            : base(0)
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new RectIndexToVisibilityConverter();
            }
            return _converter;
        }
    }
}
