// Stand-in for the raster engine's class tables: the table of a classified field, its fields and its
// records. The ASCII grids that the stand-in reads carry none.
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.IO
{
    public enum TableFieldType
    {
        String,
        ColorEncoded,
        ColorRGB,
        ColorCMYK,
        ColorGray
    }

    public enum RasterBandDataType
    {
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
