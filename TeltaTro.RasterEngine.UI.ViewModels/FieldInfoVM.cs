/*
 * The raster information of a field (RasterFieldType, of the raster described by RasterInfo): its
 * name, type, compression and bands (Bands), read through the engine; a compression type of "None"
 * hides the compression rows. Checking or clearing ShowClassifiedTable asks the view for the
 * field's class table, which a classified field has.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class FieldInfoVM : BaseVm
    {
        private const string Category = "Category_RasterInfo_Fields";
        private bool _showClassifiedTable;

        public FieldInfoVM(RasterInfo rasterInfo, RasterFieldViewModel field)
        {
            RasterInfo = rasterInfo;
            RasterFieldType = field;
            Bands = new BandInfoCollection();
            foreach (var band in field.Field.BandInfo)
            {
                Bands.Add(new BandInfoVM(rasterInfo, band));
            }
        }

        public RasterInfo RasterInfo { get; private set; }

        public RasterFieldViewModel RasterFieldType { get; private set; }

        [PropertyId("ID_RasterInfo_FieldName")]
        [Category(Category)]
        public string Name
        {
            get { return RasterFieldType.FieldName; }
        }

        [PropertyId("ID_RasterInfo_FieldType")]
        [Category(Category)]
        public RasterFieldType FieldType
        {
            get { return RasterFieldType.FieldType; }
        }

        [PropertyId("ID_CompressionType")]
        [Category(Category)]
        public string CompressionType
        {
            get { return RasterFieldType.Field.CompressionType; }
        }

        [PropertyId("ID_CompressionLevel")]
        [Category(Category)]
        public int CompressionLevel
        {
            get { return RasterFieldType.Field.CompressionLevel; }
        }

        [PropertyId("ID_RasterInfo_Bands")]
        [Category(Category)]
        public BandInfoCollection Bands { get; private set; }

        [PropertyId("ID_RasterInfo_ShowClassifiedTable")]
        [Category(Category)]
        public bool ShowClassifiedTable
        {
            get { return _showClassifiedTable; }
            set
            {
                _showClassifiedTable = value;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>The fields of a raster, which the property grid shows one by one.</summary>
    public class FieldInfoCollection : InfoItemCollection<FieldInfoVM>
    {
        public FieldInfoCollection()
            : base("ID_RasterInfo_FieldItem", "Category_RasterInfo_Fields")
        {
        }

        protected override string NameOf(FieldInfoVM item)
        {
            return item.Name;
        }
    }
}
