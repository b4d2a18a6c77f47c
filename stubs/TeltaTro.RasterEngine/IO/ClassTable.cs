// Stand-in for the raster engine's class tables: the table of a classified field, its fields and its
// records. An ASCII grid has one when an ESRI colour map lies beside it (the grid's name with the
// extension .clr), one class a line: its value, red, green and blue, then its name.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TeltaTro.RasterEngine.IO
{
    public enum TableFieldType
    {
        String,
        Integer,
        ColorEncoded,
        ColorRGB,
        ColorCMYK,
        ColorGray
    }

    public enum RasterBandDataType
    {
        /// <summary>A field that holds no colour.</summary>
        None,
        Red,
        Green,
        Blue,
        RedGreenBlue,
        RedGreenBlueAlpha
    }

    public class ClassTable
    {
        public uint FieldIndex { get; set; }

        public ClassTableInfo Info { get; set; }

        public IList<ClassTableRecord> TableRecords { get; set; }

        public int RecordCount
        {
            get { return TableRecords.Count; }
        }

        /// <summary>
        /// The class table of the grid's first field read from the colour map beside it (fields Value,
        /// Class and Color), or null when there is none. Throws InvalidDataException for a line that is
        /// not a class.
        /// </summary>
        internal static ClassTable ReadColorMap(string gridPath)
        {
            var path = Path.ChangeExtension(gridPath, ".clr");
            if (!File.Exists(path))
            {
                return null;
            }

            var records = new List<ClassTableRecord>();
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var parts = line.Split((char[])null, 5, System.StringSplitOptions.RemoveEmptyEntries);
                int value;
                var rgb = new byte[3];
                if (parts.Length < 4 || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                    || Enumerable.Range(0, 3).Any(i => !byte.TryParse(parts[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out rgb[i])))
                {
                    throw new InvalidDataException(path + ": '" + line + "' is not a class (value red green blue name).");
                }

                var name = parts.Length == 5 ? parts[4] : parts[0];
                records.Add(new ClassTableRecord { RecordFields = new List<object> { value, name, Color.FromArgb(rgb[0], rgb[1], rgb[2]) } });
            }

            return new ClassTable
            {
                FieldIndex = 0,
                Info = new ClassTableInfo
                {
                    Fields = new List<ClassTableField>
                    {
                        new ClassTableField { Name = "Value", FieldType = TableFieldType.Integer },
                        new ClassTableField { Name = "Class", FieldType = TableFieldType.String },
                        new ClassTableField { Name = "Color", FieldType = TableFieldType.ColorRGB, DataType = RasterBandDataType.RedGreenBlue }
                    }
                },
                TableRecords = records
            };
        }
    }

    public class ClassTableInfo
    {
        public IList<ClassTableField> Fields { get; set; }
    }

    public class ClassTableField
    {
        public string Name { get; set; }

        public TableFieldType FieldType { get; set; }

        public RasterBandDataType DataType { get; set; }
    }

    public class ClassTableRecord
    {
        public IList<object> RecordFields { get; set; }
    }
}
