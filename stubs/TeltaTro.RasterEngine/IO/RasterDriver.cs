// Stand-in for the raster engine's driver registry. The stand-in has one driver, the ESRI ASCII grid,
// which reads and writes.
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.RasterEngine.IO
{
    public class RasterDriver
    {
        public string ID { get; set; }

        public RasterDriverCapabilities Capabilities { get; set; }
    }

    public class RasterDriverCapabilities
    {
        public string Name { get; set; }

        /// <summary>The file extension with its dot, e.g. ".asc".</summary>
        public string Extension { get; set; }

        public bool CanRead { get; set; }

        public bool CanWrite { get; set; }
    }

    public static class RasterDriverUtil
    {
        public static readonly IList<RasterDriver> Drivers = new List<RasterDriver>
        {
            new RasterDriver
            {
                ID = "ESRI_ASCII_GRID",
                Capabilities = new RasterDriverCapabilities { Name = "ESRI ASCII Grid", Extension = ".asc", CanRead = true, CanWrite = true }
            }
        }.AsReadOnly();

        /// <summary>
        /// The save dialog filter of the drivers that write, e.g. "ESRI ASCII Grid (*.asc)|*.asc".
        /// </summary>
        public static string GetWriteFileFilters()
        {
            return string.Join("|", Drivers.Where(d => d.Capabilities.CanWrite)
                .Select(d => string.Format("{0} (*{1})|*{1}", d.Capabilities.Name, d.Capabilities.Extension)));
        }
    }
}
