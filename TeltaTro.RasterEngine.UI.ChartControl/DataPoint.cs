// One point of a chart series, in data coordinates, with the object it was made from.
namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public class DataPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// The item the point stands for, handed back when the point is selected.
        /// </summary>
        public object Data { get; set; }
    }
}
