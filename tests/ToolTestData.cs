// What the tool tests share: small ASCII grids written to temp files, and the ids of the items that
// a tool's filter leaves in its property grid, read as the grid reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    internal static class ToolTestData
    {
        /// <summary>4 x 3 cells of size 10 from (0, 0); rows from the north: 1 2 3 4 / 5 null 7 8 / 9 10 11 12.</summary>
        public const string Grid = "ncols 4\nnrows 3\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2 3 4\n5 -9999 7 8\n9 10 11 12\n";

        /// <summary>3 x 2 cells of size 10 from (0, 0); rows from the north: 1 2 3 / 4 null 6.</summary>
        public const string SmallGrid = "ncols 3\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2 3\n4 -9999 6\n";

        public static string WriteGrid(string text = Grid)
        {
            return WriteFile(".asc", text);
        }

        public static string WriteFile(string extension, string text)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllText(path, text);
            return path;
        }

        public static List<string> ShownIds(object selectedObject, IDataFilter filter)
        {
            return Flatten(PropertyItemReader.ReadCategories(selectedObject, filter, null).SelectMany(c => c.Children)).ToList();
        }

        private static IEnumerable<string> Flatten(IEnumerable<PropertyGridItem> items)
        {
            return items.OfType<PropertyDescriptorGridItem>().SelectMany(i => new[] { i.PropertyId }.Concat(Flatten(i.Children)));
        }
    }
}
