/*
 * The basic information of a raster file, read through the engine: its size in cells, cell size,
 * extent and number of fields, shown read-only in a property grid. _rasterInfo is the raster's
 * description, null when the file cannot be read (the properties are then 0).
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterBasicInfoVM : BaseVm
    {
        /// <summary>The raster's description, or null when the file cannot be read.</summary>
        public readonly RasterInfo _rasterInfo;

        private const string Category = "Category_RasterInfo_General";

        /// <summary>Describes the raster in the file, or takes the description when one is given.</summary>
        public RasterBasicInfoVM(string rasterFileName, RasterInfo rasterInfo = null)
        {
            RasterFileName = rasterFileName;
            _rasterInfo = rasterInfo ?? (string.IsNullOrEmpty(rasterFileName) ? null : RasterInfo.GetRasterInfo(rasterFileName));
        }

        [PropertyId("ID_RasterInfo_FileName")]
        [Category(Category)]
        public string RasterFileName { get; private set; }

        [PropertyId("ID_RasterInfo_Columns")]
        [Category(Category)]
        public int Columns
        {
            get { return _rasterInfo == null ? 0 : _rasterInfo.Width; }
        }

        [PropertyId("ID_RasterInfo_Rows")]
        [Category(Category)]
        public int Rows
        {
            get { return _rasterInfo == null ? 0 : _rasterInfo.Height; }
        }

        [PropertyId("ID_RasterInfo_CellSize")]
        [Category(Category)]
        public double CellSize
        {
            get { return _rasterInfo == null ? 0 : _rasterInfo.CellSize; }
        }

        [PropertyId("ID_RasterInfo_MinX")]
        [Category(Category)]
        public double MinX
        {
            get { return _rasterInfo == null ? 0 : _rasterInfo.XMin; }
        }

        [PropertyId("ID_RasterInfo_MinY")]
        [Category(Category)]
        public double MinY
        {
            get { return _rasterInfo == null ? 0 : _rasterInfo.YMin; }
        }

        [PropertyId("ID_RasterInfo_MaxX")]
        [Category(Category)]
        public double MaxX
        {
            get { return MinX + (Columns * CellSize); }
        }

        [PropertyId("ID_RasterInfo_MaxY")]
        [Category(Category)]
        public double MaxY
        {
            get { return MinY + (Rows * CellSize); }
        }

        [PropertyId("ID_RasterInfo_FieldCount")]
        [Category(Category)]
        public int FieldCount
        {
            get { return _rasterInfo == null ? 0 : _rasterInfo.FieldInfo.Count; }
        }
    }
}
