// Stand-in for the desktop GIS host's table list: the tables open in the host (raster images, and
// vector tables with their map objects), held in memory.
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.OM
{
    public class MiUtility
    {
        private static readonly MiUtility _instance = new MiUtility();

        private MiUtility()
        {
            TableList = new List<MiTable>();
        }

        public static MiUtility Instance
        {
            get { return _instance; }
        }

        public IList<MiTable> TableList { get; private set; }
    }

    /// <summary>A table open in the host.</summary>
    public class MiTable
    {
        /// <summary>The raster image file that the table shows.</summary>
        public string ImageFileName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The map objects of a vector table, each as its nodes, each node {x, y}: a point has one
        /// node, a line its vertices, a region its boundary.
        /// </summary>
        public IList<double[][]> Objects { get; set; }
    }
}
