/*
 * The raster information of a band: its name, whether its values are decimal restricted, clipped or
 * transformed (shown as the Strings TRUE and FALSE texts, a FALSE row being hidden), and its null
 * value, read through the engine: a raster with a no-data value has a user defined null type, the
 * only one whose value the band filter shows.
 */
using System.ComponentModel;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class BandInfoVM : BaseVm
    {
        private const string Category = "Category_RasterInfo_Bands";
        private readonly RasterInfo _rasterInfo;
        private readonly RasterBandInfo _band;

        public BandInfoVM(RasterInfo rasterInfo, RasterBandInfo band)
        {
            _rasterInfo = rasterInfo;
            _band = band;
        }

        [PropertyId("ID_RasterInfo_BandName")]
        [Category(Category)]
        public string Name
        {
            get { return _band.Name; }
        }

        [PropertyId("ID_DecimalRestricted")]
        [Category(Category)]
        public string DecimalRestricted
        {
            get { return Text(_band.DecimalRestricted); }
        }

        [PropertyId("ID_Clipped")]
        [Category(Category)]
        public string Clipped
        {
            get { return Text(_band.Clipped); }
        }

        [PropertyId("ID_IsTransformRequired")]
        [Category(Category)]
        public string IsTransformRequired
        {
            get { return Text(_band.TransformRequired); }
        }

        [PropertyId("ID_NullValueType")]
        [Category(Category)]
        public string NullValueType
        {
            get { return _rasterInfo.NoDataValue.HasValue ? NullType.USER_DEFINED.ToString() : Strings.RasterInfo_NullType_None; }
        }

        [PropertyId("Id_Info_NULLValue")]
        [Category(Category)]
        public double? NullValue
        {
            get { return _rasterInfo.NoDataValue; }
        }

        private static string Text(bool value)
        {
            return value ? Strings.TRUE : Strings.FALSE;
        }
    }

    /// <summary>The bands of a field, which the property grid shows one by one.</summary>
    public class BandInfoCollection : InfoItemCollection<BandInfoVM>
    {
        public BandInfoCollection()
            : base("ID_RasterInfo_BandItem", "Category_RasterInfo_Bands")
        {
        }

        protected override string NameOf(BandInfoVM item)
        {
            return item.Name;
        }
    }
}
