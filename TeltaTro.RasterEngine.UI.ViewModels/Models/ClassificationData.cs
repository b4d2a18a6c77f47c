/*
 * A classification of a raster's values: the range of the input values and the intervals that
 * the classification made of them.
 */
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.Models
{
    public class ClassificationData
    {
        public ClassificationData()
        {
            IntervalLines = new List<IntervalLine>();
        }

        public decimal InputIntervalMin { get; set; }

        public decimal InputIntervalMax { get; set; }

        public List<IntervalLine> IntervalLines { get; private set; }
    }
}
