/*
 * The raster drivers that read or write, from the engine's driver registry, each with the open or
 * save dialog filter of their formats: one "Name (*.ext)|*.ext" entry per driver, in the form that
 * BaseControl matches a driver's name against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public static class RasterFileDriverUtil
    {
        public static IList<RasterDriver> GetAllReadFormatsDrivers(out string filter)
        {
            return Drivers(d => d.Capabilities.CanRead, out filter);
        }

        /// <summary>
        /// The drivers that read a raster of the given field types. The engine's registry tells no
        /// field types, so these are all the drivers that read.
        /// </summary>
        public static IList<RasterDriver> GetAllReadFormatsDrivers(IList<RasterFieldType> fieldTypes, out string filter)
        {
            return GetAllReadFormatsDrivers(out filter);
        }

        public static IList<RasterDriver> GetAllWriteFormatsDrivers(out string filter)
        {
            return Drivers(d => d.Capabilities.CanWrite, out filter);
        }

        /// <summary>
        /// The drivers that write a raster of the field type. The engine's registry tells no field
        /// types, so these are all the drivers that write.
        /// </summary>
        public static IList<RasterDriver> GetAllWriteFormatsDrivers(RasterFieldType fieldType, out string filter)
        {
            return GetAllWriteFormatsDrivers(out filter);
        }

        /// <summary>The formats of the driver with that id, for a raster of the field type.</summary>
        public static IList<RasterDriver> GetAllWriteFormatsDrivers(string driverId, RasterFieldType fieldType, out string filter)
        {
            return Drivers(d => d.Capabilities.CanWrite && d.ID == driverId, out filter);
        }

        private static IList<RasterDriver> Drivers(Func<RasterDriver, bool> predicate, out string filter)
        {
            var drivers = RasterDriverUtil.Drivers.Where(predicate).ToList();
            filter = string.Join("|", drivers.Select(d => string.Format("{0} (*{1})|*{1}", d.Capabilities.Name, d.Capabilities.Extension)));
            return drivers;
        }
    }
}
