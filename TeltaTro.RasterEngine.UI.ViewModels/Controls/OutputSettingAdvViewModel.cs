/*
 * The advanced settings of a tool's output raster (OutputSettingAdvPanel): the raster that the tool
 * suggests writing (SuggestedRasterInfo), whose cell size, field type and compression the user may
 * change here. MasterPropertyList holds, by property id, whether each setting is shown; CheckProps
 * brings it up to date: the compression level is shown only for the compression types that take one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Preferences;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class SuggestedRasterInfo
    {
        public double CellSize { get; set; }

        public RasterFieldType FieldType { get; set; }

        public RasterCompressionType Compression { get; set; }

        public int CompressionLevel { get; set; }
    }

    /// <summary>Whether a setting of the advanced output settings is shown.</summary>
    public class RasterInfoPropertyItem
    {
        public bool IsVisible { get; set; }
    }

    public class OutputSettingAdvViewModel : BaseVm
    {
        private const string Category = "Category_OutputSettings";
        private SuggestedRasterInfo _suggestedRasterInfo = new SuggestedRasterInfo();

        public OutputSettingAdvViewModel()
        {
            MasterPropertyList = new Dictionary<string, RasterInfoPropertyItem>
            {
                { "ID_OutputAdv_CellSize", new RasterInfoPropertyItem() },
                { "ID_OutputAdv_FieldType", new RasterInfoPropertyItem() },
                { "ID_CompressionType", new RasterInfoPropertyItem() },
                { "ID_CompressionLevel", new RasterInfoPropertyItem() }
            };
            CheckProps();
        }

        public IDictionary<string, RasterInfoPropertyItem> MasterPropertyList { get; private set; }

        public SuggestedRasterInfo SuggestedRaster_Info
        {
            get { return _suggestedRasterInfo; }
            set
            {
                _suggestedRasterInfo = value ?? new SuggestedRasterInfo();
                CheckProps();
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_OutputAdv_CellSize")]
        [Category(Category)]
        public double CellSize
        {
            get { return _suggestedRasterInfo.CellSize; }
            set { _suggestedRasterInfo.CellSize = value; }
        }

        [PropertyId("ID_OutputAdv_FieldType")]
        [Category(Category)]
        public RasterFieldType FieldType
        {
            get { return _suggestedRasterInfo.FieldType; }
            set { _suggestedRasterInfo.FieldType = value; }
        }

        [PropertyId("ID_CompressionType")]
        [Category(Category)]
        public RasterCompressionType Compression
        {
            get { return _suggestedRasterInfo.Compression; }
            set
            {
                _suggestedRasterInfo.Compression = value;
                CheckProps();
            }
        }

        [PropertyId("ID_CompressionLevel")]
        [Category(Category)]
        public int CompressionLevel
        {
            get { return _suggestedRasterInfo.CompressionLevel; }
            set { _suggestedRasterInfo.CompressionLevel = value; }
        }

        public void CheckProps()
        {
            foreach (var item in MasterPropertyList.Values)
            {
                item.IsVisible = true;
            }

            MasterPropertyList["ID_CompressionLevel"].IsVisible = _suggestedRasterInfo.Compression.AreCompressionLevelsSupported();
        }
    }
}
