/*
 * The convert tool: writes the input raster (its field and band in SinglefieldBandSelector) in the
 * output file's format, with the field type OutputFieldType, offered once the input raster is read
 * (IsConvertFieldTypeOptionVisible) and starting from the type of its field. Checking
 * OpenAdvSettingPanel asks the view (through RasterOutputSelector, the output settings) for the
 * advanced output settings, which edit SuggestedRaster_Info, filled by InitSuggestedRaster from the
 * input and the output settings; once filled, and until the input changes, its cell size, field
 * type and compression are what the engine gets.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class ConvertViewModel : ViewModelBase
    {
        private const string Category = "Category_Convert";
        private RasterViewModel _inputRaster;
        private RasterFieldType _outputFieldType;

        public ConvertViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            InputFileSelectionChanged += (sender, e) =>
            {
                _inputRaster = new RasterViewModel(e.Value);
                SinglefieldBandSelector.SelectedRasterVm = _inputRaster;
                SuggestedRaster_Info = null;
                var field = _inputRaster.FieldList.FirstOrDefault();
                if (field != null)
                {
                    OutputFieldType = field.FieldType;
                }

                NotifyPropertyChanged("IsConvertFieldTypeOptionVisible");
            };
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Convert_OutputFieldType")]
        [Category(Category)]
        public RasterFieldType OutputFieldType
        {
            get { return _outputFieldType; }
            set
            {
                _outputFieldType = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Convert_AdvancedSettings")]
        [Category(Category)]
        public bool OpenAdvSettingPanel
        {
            get { return RasterOutputSelector.OpenAdvSettingPanel; }
            set
            {
                RasterOutputSelector.OpenAdvSettingPanel = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsConvertFieldTypeOptionVisible
        {
            get { return _inputRaster != null && _inputRaster.FieldList.Count > 0; }
        }

        [PropertyId("ID_OutputFile")]
        [Category(Category)]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_OutputSettings")]
        [Category(Category)]
        public OutputSetting RasterOutputSelector
        {
            get { return OutputSettings; }
        }

        public SuggestedRasterInfo SuggestedRaster_Info { get; private set; }

        protected override string ToolName
        {
            get { return "Convert"; }
        }

        /// <summary>Suggests the output raster: the input's cell size, the output field type and the output's compression.</summary>
        public void InitSuggestedRaster()
        {
            var info = string.IsNullOrEmpty(InputFile) ? null : RasterInfo.GetRasterInfo(InputFile);
            SuggestedRaster_Info = new SuggestedRasterInfo
            {
                CellSize = info == null ? 0 : info.CellSize,
                FieldType = OutputFieldType,
                Compression = (RasterCompressionType)OutputSettings.Compression.CompressionOptions.SelectedValue.Value,
                CompressionLevel = OutputSettings.Compression.CompressionLevel
            };
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            if (SuggestedRaster_Info != null)
            {
                settings["ID_OutputAdv_CellSize"] = SuggestedRaster_Info.CellSize;
                settings["ID_Convert_OutputFieldType"] = SuggestedRaster_Info.FieldType;
                settings["ID_CompressionType"] = SuggestedRaster_Info.Compression;
                settings["ID_CompressionLevel"] = SuggestedRaster_Info.CompressionLevel;
            }
        }
    }
}
