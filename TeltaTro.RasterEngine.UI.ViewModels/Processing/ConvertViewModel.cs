/*
 * The convert tool: writes the input raster (its field and band in SinglefieldBandSelector) in the
 * output file's format, with the field type OutputFieldType, offered once the input raster is read
 * (IsConvertFieldTypeOptionVisible) and starting from the type of its field. Checking
 * OpenAdvSettingPanel asks the view (through RasterOutputSelector, the output settings) for the
 * advanced output settings, which edit SuggestedRaster_Info, filled by InitSuggestedRaster from the
 * input and the output settings; once filled, and until the input changes, its cell size, field
 * type and compression are what the engine gets. A batch (MultiInputFileUpload) replaces the input:
 * Process runs the tool once on each of its files, each written to the output file's name with the
 * file's place in the batch appended ("out_1.tif"); the first file of an applied batch becomes the
 * input (RasterInputSelector's SelectedRaster).
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    public class ConvertViewModel : ViewModelBase, IBatchProcessable
    {
        private const string Category = "Category_Convert";
        private RasterViewModel _inputRaster;
        private RasterFieldType _outputFieldType;
        private string _batchFile;
        private int _batchIndex;

        public ConvertViewModel()
        {
            MultiInputFileUpload = new BatchInputSelectorVm(RequestFile);
            RasterInputSelector = new RasterFieldBandSelectVm();
            RasterInputSelector.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedRaster" && RasterInputSelector.SelectedRaster != null)
                {
                    InputFileUpload.SelectedValue = RasterInputSelector.SelectedRaster.FileName;
                }
            };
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

        [PropertyId("ID_BatchInput")]
        [Category("Category_Input")]
        public BatchInputSelectorVm MultiInputFileUpload { get; private set; }

        public RasterFieldBandSelectVm RasterInputSelector { get; private set; }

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

        protected override string InputFile
        {
            get { return _batchFile ?? base.InputFile; }
        }

        protected override string OutputFile
        {
            get
            {
                var output = base.OutputFile;
                if (_batchFile == null || string.IsNullOrEmpty(output))
                {
                    return output;
                }

                return Path.Combine(Path.GetDirectoryName(output), output.AppendSuffixToFileName(_batchIndex.ToString(CultureInfo.InvariantCulture), "_"));
            }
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

        /// <summary>Runs the tool on each file of the batch, or on the input when the batch is empty.</summary>
        protected override void Process()
        {
            var batch = MultiInputFileUpload.RasterInputSelector.SelectedRasters.ToList();
            if (batch.Count == 0)
            {
                base.Process();
                return;
            }

            for (_batchIndex = 1; _batchIndex <= batch.Count; _batchIndex++)
            {
                _batchFile = batch[_batchIndex - 1].FileName;
                base.Process();
            }

            _batchFile = null;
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
