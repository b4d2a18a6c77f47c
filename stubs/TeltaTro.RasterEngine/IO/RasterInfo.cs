// Stand-in for the raster engine's raster description: size, cell size, extent and the fields with
// their bands, read from an ESRI ASCII grid. Such a grid has one field with one band; the field is
// classified when the grid has a class table (ClassTable.ReadColorMap), and uncompressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.Common;

namespace TeltaTro.RasterEngine.IO
{
    public class RasterInfo
    {
        /// <summary>The file the raster was read from.</summary>
        public string FilePath { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public double CellSize { get; private set; }

        /// <summary>X of the lower left corner of the raster.</summary>
        public double XMin { get; private set; }

        /// <summary>Y of the lower left corner of the raster.</summary>
        public double YMin { get; private set; }

        public double? NoDataValue { get; private set; }

        public IList<RasterFieldInfo> FieldInfo { get; private set; }

        /// <summary>
        /// Describes the raster in the file, or returns null when the file is missing or is not a grid
        /// that the stand-in reads.
        /// </summary>
        public static RasterInfo GetRasterInfo(string path)
        {
            try
            {
                var info = From(AsciiGrid.Read(path));
                info.FilePath = path;
                return info;
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return null;
            }
        }

        internal static RasterInfo From(AsciiGrid grid)
        {
            return new RasterInfo
            {
                Width = grid.Columns,
                Height = grid.Rows,
                CellSize = grid.CellSize,
                XMin = grid.XMin,
                YMin = grid.YMin,
                NoDataValue = grid.NoDataValue,
                FieldInfo = new List<RasterFieldInfo>
                {
                    new RasterFieldInfo
                    {
                        Name = "Field 1",
                        Type = grid.ClassTable != null ? RasterFieldType.Classified : FieldTypeOf(grid),
                        CompressionType = "None",
                        BandInfo = new List<RasterBandInfo> { new RasterBandInfo { Name = "Band 1" } }
                    }
                }
            };
        }

        /// <summary>
        /// Whole values get the smallest integer field that holds their range, others a real field.
        /// </summary>
        private static RasterFieldType FieldTypeOf(AsciiGrid grid)
        {
            var values = grid.Values.Where(v => v != grid.NoDataValue).ToList();
            if (values.Any(v => v != Math.Floor(v)))
            {
                return RasterFieldType.RealPixelField;
            }

            var min = values.Count == 0 ? 0 : values.Min();
            var max = values.Count == 0 ? 0 : values.Max();
            if (min >= byte.MinValue && max <= byte.MaxValue)
            {
                return RasterFieldType.BytePixelField;
            }

            if (min >= short.MinValue && max <= short.MaxValue)
            {
                return RasterFieldType.ShortPixelField;
            }

            return min >= int.MinValue && max <= int.MaxValue ? RasterFieldType.LongPixelField : RasterFieldType.RealPixelField;
        }
    }

    public class RasterFieldInfo
    {
        public string Name { get; set; }

        public RasterFieldType Type { get; set; }

        public IList<RasterBandInfo> BandInfo { get; set; }

        /// <summary>How the field's values are compressed: "None" for an ASCII grid.</summary>
        public string CompressionType { get; set; }

        public int CompressionLevel { get; set; }
    }

    /// <summary>
    /// A band. An ASCII grid's band has no decimal restriction, no clip range and no transform of its
    /// values (offset and scale).
    /// </summary>
    public class RasterBandInfo
    {
        public string Name { get; set; }

        public bool DecimalRestricted { get; set; }

        public bool Clipped { get; set; }

        public bool TransformRequired { get; set; }
    }
}
