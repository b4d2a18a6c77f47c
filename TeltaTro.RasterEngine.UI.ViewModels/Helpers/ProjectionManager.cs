/*
 * The coordinate systems that the projection settings offer, grouped by category: each projection
 * (a category's "sub-category") has a name and a coordinate-system string, its EPSG code such as
 * "EPSG:4326". GetProjectSubCategory finds the projection of a coordinate-system string and
 * GetProjectCategory the category of a projection; both give null for one they do not know.
 */
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public static class ProjectionManager
    {
        private const string LongitudeLatitude = "Longitude / Latitude";
        private const string Utm = "Universal Transverse Mercator (WGS 84)";

        /// <summary>Category, projection name and coordinate-system string of each projection.</summary>
        private static readonly List<string[]> _projections = new List<string[]>
        {
            new[] { LongitudeLatitude, "Longitude / Latitude (WGS 84)", "EPSG:4326" },
            new[] { LongitudeLatitude, "Longitude / Latitude (NAD 83)", "EPSG:4269" },
            new[] { LongitudeLatitude, "Longitude / Latitude (ETRS 89)", "EPSG:4258" },
            new[] { "Popular Visualisation", "Web Mercator (WGS 84)", "EPSG:3857" },
        };

        static ProjectionManager()
        {
            for (var zone = 1; zone <= 60; zone++)
            {
                _projections.Add(new[] { Utm, "UTM Zone " + zone + " North (WGS 84)", "EPSG:" + (32600 + zone) });
                _projections.Add(new[] { Utm, "UTM Zone " + zone + " South (WGS 84)", "EPSG:" + (32700 + zone) });
            }
        }

        public static IEnumerable<string> Categories
        {
            get { return _projections.Select(p => p[0]).Distinct(); }
        }

        /// <summary>The names of the category's projections.</summary>
        public static IEnumerable<string> GetProjections(string category)
        {
            return _projections.Where(p => p[0] == category).Select(p => p[1]);
        }

        public static string GetCoordinateSystem(string projection)
        {
            return _projections.Where(p => p[1] == projection).Select(p => p[2]).FirstOrDefault();
        }

        public static string GetProjectSubCategory(string coordinateSystem)
        {
            return _projections.Where(p => p[2] == coordinateSystem).Select(p => p[1]).FirstOrDefault();
        }

        public static string GetProjectCategory(string subCategory)
        {
            return _projections.Where(p => p[1] == subCategory).Select(p => p[0]).FirstOrDefault();
        }
    }
}
