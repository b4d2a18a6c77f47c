/*
 * Reads the point files that gridding takes, told apart by their extension (FilePatterns): text
 * files of points (Ascii: .txt, .csv, delimited columns named by a first line that is not all
 * numbers, else X, Y, Z, Column 4 ...; XYZ: .xyz, x y z per line), MIF interchange files (.mif:
 * the columns of its Columns section, its coordinate system, its Point objects) and band
 * interleaved rasters (.bil: its bands, NBANDS of the .hdr beside it). The fields that can be
 * gridded are a text file's columns after X and Y, a MIF file's columns and a BIL file's bands. A
 * file that cannot be read has no columns and no points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.UI.ViewModels.Gridding
{
    public static class PointFileReader
    {
        private static readonly char[] Delimiters = { ',', ';', '\t', ' ' };

        /// <summary>The file dialog pattern of each file type.</summary>
        public static readonly IDictionary<RasterInterpolationInputFileType, string> FilePatterns = new Dictionary<RasterInterpolationInputFileType, string>
        {
            { RasterInterpolationInputFileType.Ascii, "*.txt;*.csv" },
            { RasterInterpolationInputFileType.XYZ, "*.xyz" },
            { RasterInterpolationInputFileType.Mif, "*.mif" },
            { RasterInterpolationInputFileType.Bil, "*.bil" }
        };

        /// <summary>The type of the file by its extension; Ascii for one that no type names.</summary>
        public static RasterInterpolationInputFileType GetFileType(string path)
        {
            var pattern = "*" + (Path.GetExtension(path) ?? string.Empty).ToLowerInvariant();
            return FilePatterns.Where(p => p.Value.Split(';').Contains(pattern)).Select(p => p.Key).DefaultIfEmpty(RasterInterpolationInputFileType.Ascii).First();
        }

        /// <summary>The first lines of the file, at most count of them.</summary>
        public static List<string> ReadLines(string path, int count = int.MaxValue)
        {
            try
            {
                return File.ReadLines(path).Take(count).ToList();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return new List<string>();
            }
        }

        public static List<string> ReadColumns(string path)
        {
            switch (GetFileType(path))
            {
                case RasterInterpolationInputFileType.Mif:
                    var header = ReadLines(path).TakeWhile(l => !l.Trim().Equals("Data", StringComparison.OrdinalIgnoreCase)).ToList();
                    var start = header.FindIndex(l => l.Trim().StartsWith("Columns ", StringComparison.OrdinalIgnoreCase));
                    return header.Skip(start + 1).Take(start < 0 ? 0 : Count(Split(header[start]), 0)).Select(Split).Where(t => t.Length > 0).Select(t => t[0]).ToList();
                case RasterInterpolationInputFileType.Bil:
                    var bands = ReadLines(Path.ChangeExtension(path, ".hdr")).Select(Split).FirstOrDefault(t => t.Length > 1 && t[0].Equals("NBANDS", StringComparison.OrdinalIgnoreCase));
                    return Enumerable.Range(1, bands == null ? 1 : Count(bands, 1)).Select(b => "Band " + b).ToList();
                default:
                    var first = Split(ReadLines(path, 1).FirstOrDefault() ?? string.Empty);
                    double value;
                    return first.All(t => TryParse(t, out value)) ? first.Select((t, i) => i < 3 ? "XYZ".Substring(i, 1) : "Column " + (i + 1)).ToList() : first.ToList();
            }
        }

        public static List<string> ReadFields(string path)
        {
            var type = GetFileType(path);
            var columns = ReadColumns(path);
            return type == RasterInterpolationInputFileType.Ascii || type == RasterInterpolationInputFileType.XYZ ? columns.Skip(2).ToList() : columns;
        }

        /// <summary>The points {x, y}: a text file's first two columns, a MIF file's Point objects; none of a BIL file.</summary>
        public static List<double[]> ReadPoints(string path)
        {
            var type = GetFileType(path);
            var points = new List<double[]>();
            foreach (var tokens in type == RasterInterpolationInputFileType.Bil ? new List<string[]>() : ReadLines(path).Select(Split))
            {
                var xy = type != RasterInterpolationInputFileType.Mif ? tokens
                    : tokens.Length > 0 && tokens[0].Equals("Point", StringComparison.OrdinalIgnoreCase) ? tokens.Skip(1).ToArray() : new string[0];
                double x, y;
                if (xy.Length >= 2 && TryParse(xy[0], out x) && TryParse(xy[1], out y))
                {
                    points.Add(new[] { x, y });
                }
            }

            return points;
        }

        /// <summary>
        /// The coordinate system (as ProjectionManager names it) that a MIF file's header gives, when it
        /// is longitude / latitude on WGS 84 (CoordSys Earth Projection 1, 104); null otherwise.
        /// </summary>
        public static string ReadCoordinateSystem(string path)
        {
            var header = GetFileType(path) == RasterInterpolationInputFileType.Mif ? ReadLines(path).TakeWhile(l => !l.Trim().Equals("Data", StringComparison.OrdinalIgnoreCase)) : new string[0];
            return header.Any(l => l.Trim().StartsWith("CoordSys Earth Projection 1, 104", StringComparison.OrdinalIgnoreCase)) ? "EPSG:4326" : null;
        }

        private static string[] Split(string line)
        {
            return line.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim('"')).ToArray();
        }

        /// <summary>The count that follows a header keyword, or the default for a missing or malformed one.</summary>
        private static int Count(string[] keywordAndCount, int defaultCount)
        {
            int count;
            return keywordAndCount.Length > 1 && int.TryParse(keywordAndCount[1], NumberStyles.None, CultureInfo.InvariantCulture, out count) ? count : defaultCount;
        }

        private static bool TryParse(string token, out double value)
        {
            return double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
