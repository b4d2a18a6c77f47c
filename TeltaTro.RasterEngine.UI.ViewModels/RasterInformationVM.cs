/*
 * The raster information tool: the information of the raster chosen among the given files
 * (InputFileUpload), read through the engine; the general part is a RasterBasicInfoVM. A new
 * choice reads its raster's information (RefreshRasterInfoData, which it notifies under that
 * name); IsInitializing tells, until then, that the information shown is not yet the chosen
 * raster's. HideInputFileField hides the choice where the raster is fixed (the information popup).
 */
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterInformationVM : ViewModelBase
    {
        private string _infoPath;
        private bool _isInitializing;
        private RasterBasicInfoVM _generalInfo;

        /// <summary>
        /// Offers the raster files, the first one chosen; its information is read now when readInfo
        /// is true, else on RefreshRasterInfoData.
        /// </summary>
        public RasterInformationVM(string[] rasterFiles, bool hideInputFileField, bool readInfo)
        {
            HideInputFileField = hideInputFileField;
            foreach (var file in rasterFiles ?? new string[0])
            {
                InputFileUpload.ItemSource.Add(file);
            }

            InputFileUpload.SelectedValue = InputFileUpload.ItemSource.FirstOrDefault();
            InputFileSelectionChanged += (sender, e) =>
            {
                if (e.Value != _infoPath)
                {
                    RefreshRasterInfoData(e.Value);
                }
            };
            if (readInfo && Path != null)
            {
                RefreshRasterInfoData(Path);
            }
        }

        /// <summary>The path of the chosen raster.</summary>
        public string Path
        {
            get { return InputFile; }
        }

        public bool HideInputFileField { get; private set; }

        public bool IsInitializing
        {
            get { return _isInitializing; }
            set
            {
                _isInitializing = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_RasterInfo_General")]
        [Category("Category_RasterInfo_General")]
        public RasterBasicInfoVM GeneralInfo
        {
            get { return _generalInfo; }
            private set
            {
                _generalInfo = value;
                NotifyPropertyChanged();
            }
        }

        public int FieldCount
        {
            get { return GeneralInfo == null ? 0 : GeneralInfo.FieldCount; }
        }

        protected override string ToolName
        {
            get { return "RasterInfo"; }
        }

        /// <summary>Chooses the raster in the file and reads its information.</summary>
        public void RefreshRasterInfoData(string path)
        {
            _infoPath = path;
            if (!string.IsNullOrEmpty(path) && !InputFileUpload.ItemSource.Contains(path))
            {
                InputFileUpload.ItemSource.Insert(0, path);
            }

            InputFileUpload.SelectedValue = path;
            GeneralInfo = new RasterBasicInfoVM(path);
            IsInitializing = false;
            NotifyPropertyChanged("RefreshRasterInfoData");
        }
    }
}
