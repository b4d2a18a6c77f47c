// Stand-in for the raster engine's file drivers: reads and writes the one format the stand-in knows,
// the ESRI ASCII grid (ncols, nrows, xllcorner/xllcenter, yllcorner/yllcenter, cellsize,
// optional NODATA_value, then the rows from north to south).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TeltaTro.RasterEngine.IO
{
    /// <summary>
    /// Reads an ESRI ASCII grid by splitting the file on whitespace, taking leading pairs whose
    /// first token starts with a letter as a case-insensitive header, turning a center origin into
    /// a corner (xllcenter 10 with cellsize 2 gives XMin 9), and requiring exactly ncols times
    /// nrows values, then loads any colour map beside it. GetValue indexes Values row by row and
    /// gives null for the no-data value. Write always writes corner keys with invariant round-trip
    /// numbers.
    /// </summary>
    internal sealed class AsciiGrid
    {
        public int Columns { get; private set; }

        public int Rows { get; private set; }

        /// <summary>X of the lower left corner of the lower left cell.</summary>
        public double XMin { get; private set; }

        /// <summary>Y of the lower left corner of the lower left cell.</summary>
        public double YMin { get; private set; }

        public double CellSize { get; private set; }

        public double? NoDataValue { get; private set; }

        /// <summary>Cell values row by row, the northern row first.</summary>
        public double[] Values { get; private set; }

        /// <summary>The classes of a classified grid, or null.</summary>
        public ClassTable ClassTable { get; private set; }

        public static AsciiGrid Read(string path)
        {
            var tokens = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var header = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            var index = 0;
            while (index + 1 < tokens.Length && char.IsLetter(tokens[index][0]))
            {
                header[tokens[index]] = Parse(tokens[index + 1], path);
                index += 2;
            }

            var grid = new AsciiGrid
            {
                Columns = (int)Required(header, "ncols", path),
                Rows = (int)Required(header, "nrows", path),
                CellSize = Required(header, "cellsize", path)
            };
            grid.XMin = Corner(header, "xll", grid.CellSize, path);
            grid.YMin = Corner(header, "yll", grid.CellSize, path);
            double noData;
            if (header.TryGetValue("nodata_value", out noData))
            {
                grid.NoDataValue = noData;
            }

            var count = grid.Columns * grid.Rows;
            if (grid.Columns <= 0 || grid.Rows <= 0 || grid.CellSize <= 0 || tokens.Length - index != count)
            {
                throw new InvalidDataException(path + ": the header does not match the " + (tokens.Length - index) + " values of the grid.");
            }

            grid.Values = tokens.Skip(index).Select(t => Parse(t, path)).ToArray();
            grid.ClassTable = ClassTable.ReadColorMap(path);
            return grid;
        }

        /// <summary>
        /// The value of a cell, or null where the cell holds the no-data value.
        /// </summary>
        public double? GetValue(int column, int row)
        {
            if (column < 0 || column >= Columns || row < 0 || row >= Rows)
            {
                throw new ArgumentOutOfRangeException(column < 0 || column >= Columns ? "column" : "row");
            }

            var value = Values[(row * Columns) + column];
            return value == NoDataValue ? (double?)null : value;
        }

        public void Write(string path)
        {
            var text = new StringBuilder();
            text.AppendLine("ncols " + Columns);
            text.AppendLine("nrows " + Rows);
            text.AppendLine("xllcorner " + XMin.ToString("R", CultureInfo.InvariantCulture));
            text.AppendLine("yllcorner " + YMin.ToString("R", CultureInfo.InvariantCulture));
            text.AppendLine("cellsize " + CellSize.ToString("R", CultureInfo.InvariantCulture));
            if (NoDataValue.HasValue)
            {
                text.AppendLine("NODATA_value " + NoDataValue.Value.ToString("R", CultureInfo.InvariantCulture));
            }

            for (var row = 0; row < Rows; row++)
            {
                text.AppendLine(string.Join(" ", Values.Skip(row * Columns).Take(Columns).Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
            }

            File.WriteAllText(path, text.ToString());
        }

        private static double Corner(Dictionary<string, double> header, string prefix, double cellSize, string path)
        {
            double value;
            if (header.TryGetValue(prefix + "corner", out value))
            {
                return value;
            }

            return Required(header, prefix + "center", path) - (cellSize / 2);
        }

        private static double Required(Dictionary<string, double> header, string key, string path)
        {
            double value;
            if (!header.TryGetValue(key, out value))
            {
                throw new InvalidDataException(path + ": the header has no " + key + ".");
            }

            return value;
        }

        private static double Parse(string token, string path)
        {
            double value;
            if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new InvalidDataException(path + ": '" + token + "' is not a number.");
            }

            return value;
        }
    }
}
