/*
 * Number helpers for the property grid's editors.
 */
using System;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    public static class NumberExtension
    {
        public static double RoundedDoubleNumber(this double value, int decimals)
        {
            return Math.Round(value, decimals);
        }
    }
}
