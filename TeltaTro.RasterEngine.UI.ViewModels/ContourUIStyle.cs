/*
 * The line style of a contour tool's intervals or major intervals, which the interval setup edits
 * on a copy (Clone) and stores back on OK.
 */
using System;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ContourUIStyle : ICloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
