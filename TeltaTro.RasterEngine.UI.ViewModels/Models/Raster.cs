/*
 * What the tools tell apart about a raster's field beyond its engine field type.
 */
namespace TeltaTro.RasterEngine.UI.Models
{
    public static class Raster
    {
        /// <summary>
        /// Continuous: the values measure a quantity, which the numeric filters apply to. Unknown:
        /// no field is chosen, or its values are class codes (a classified field), whose meaning the
        /// numbers do not tell.
        /// </summary>
        public enum ExtendedFieldType
        {
            Unknown,
            Continuous
        }
    }
}
