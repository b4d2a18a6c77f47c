/*
 * The raster information tool: the information of the raster chosen among the given files
 * (RecentInputFileUpload, kept in step with InputFileUpload), read through the engine; the general
 * part is a RasterBasicInfoVM, the field part its fields with their bands (Fields, and SingleField
 * when it has one), the projection part (CurrentProjection) the raster's coordinate system, none
 * for the stand-in engine, whose grids carry none. A new choice reads its raster's information
 * (RefreshRasterInfoData, which it notifies under that name); IsInitializing tells, until then,
 * that the information shown is not yet the chosen raster's. HideInputFileField hides the choice
 * where the raster is fixed (the information popup). Checking the projection's ShowCoordsysEditor
 * is notified as a change of CurrentProjection, which the view re-filters on. A change of the single
 * field's ShowClassifiedTable is notified as ShowClassifiedTable, on which the view shows the field's
 * class table (the fields of a raster with more show their own).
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
        private ProjectionSettingVm _currentProjection;
        private FieldInfoCollection _fields = new FieldInfoCollection();

        /// <summary>
        /// Offers the raster files, the first one chosen; its information is read now when readInfo
        /// is true, else on RefreshRasterInfoData.
        /// </summary>
        public RasterInformationVM(string[] rasterFiles, bool hideInputFileField, bool readInfo)
        {
            HideInputFileField = hideInputFileField;
            RecentInputFileUpload = new RasterFieldBandSelectVm();
            foreach (var file in rasterFiles ?? new string[0])
            {
                InputFileUpload.ItemSource.Add(file);
                RecentInputFileUpload.RasterList.Add(new RasterViewModel(file));
            }

            InputFileUpload.SelectedValue = InputFileUpload.ItemSource.FirstOrDefault();
            RecentInputFileUpload.SelectedRaster = RecentInputFileUpload.RasterList.FirstOrDefault();
            RecentInputFileUpload.PropertyChanged += (sender, e) =>
            {
                var raster = RecentInputFileUpload.SelectedRaster;
                if (e.PropertyName == "SelectedRaster" && raster != null && raster.FileName != _infoPath)
                {
                    RefreshRasterInfoData(raster.FileName);
                }
            };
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

        [PropertyId("ID_InputFile")]
        [Category("Category_RasterInfo_General")]
        public RasterFieldBandSelectVm RecentInputFileUpload { get; private set; }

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

        /// <summary>The raster's one field; shown when it has no more.</summary>
        [PropertyId("ID_SingleField")]
        [Category("Category_RasterInfo_Fields")]
        public FieldInfoVM SingleField
        {
            get { return Fields.FirstOrDefault(); }
        }

        /// <summary>The raster's fields; shown when it has more than one.</summary>
        [PropertyId("ID_MultipleField")]
        [Category("Category_RasterInfo_Fields")]
        public FieldInfoCollection Fields
        {
            get { return _fields; }
            private set
            {
                _fields = value;
                if (_fields.Count == 1)
                {
                    _fields[0].PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == "ShowClassifiedTable")
                        {
                            NotifyPropertyChanged("ShowClassifiedTable");
                        }
                    };
                }

                NotifyPropertyChanged();
                NotifyPropertyChanged("SingleField");
            }
        }

        [PropertyId("ID_RasterInfo_Projection")]
        [Category("Category_RasterInfo_Projection")]
        public ProjectionSettingVm CurrentProjection
        {
            get { return _currentProjection; }
            private set
            {
                _currentProjection = value;
                _currentProjection.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "ShowCoordsysEditor")
                    {
                        NotifyPropertyChanged("CurrentProjection");
                    }
                };
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The projection's lists as items of the raster information itself, which RasterInfoCustomFilter
        /// is given with them and shows them by while the projection's editor is on (the projection's
        /// own lists, filtered with the projection, stay hidden).
        /// </summary>
        [PropertyId("ID_RasterInfo_ProjectionModes")]
        [Category("Category_RasterInfo_Projection")]
        public SelectorVM<string> ProjectionModes
        {
            get { return CurrentProjection == null ? null : CurrentProjection.ProjectionModes; }
        }

        [PropertyId("ID_RasterInfo_SubProjectionModes")]
        [Category("Category_RasterInfo_Projection")]
        public SelectorVM<string> SubProjectionModes
        {
            get { return CurrentProjection == null ? null : CurrentProjection.SubProjectionModes; }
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
            var raster = RecentInputFileUpload.RasterList.FirstOrDefault(r => r.FileName == path);
            if (raster == null && !string.IsNullOrEmpty(path))
            {
                raster = new RasterViewModel(path);
                RecentInputFileUpload.RasterList.Insert(0, raster);
            }

            RecentInputFileUpload.SelectedRaster = raster;
            GeneralInfo = new RasterBasicInfoVM(path);
            var fields = new FieldInfoCollection();
            foreach (var field in GeneralInfo._rasterInfo == null ? Enumerable.Empty<RasterFieldViewModel>() : raster.FieldList)
            {
                fields.Add(new FieldInfoVM(GeneralInfo._rasterInfo, field));
            }

            Fields = fields;
            CurrentProjection = new ProjectionSettingVm(null);
            IsInitializing = false;
            NotifyPropertyChanged("RefreshRasterInfoData");
        }
    }
}
