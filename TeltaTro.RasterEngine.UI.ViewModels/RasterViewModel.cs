/*
 * A raster offered by the selectors: its file, opened through the engine, and its fields with each
 * field's bands (FieldList). A file that is missing or unreadable leaves FieldList empty and IsValid
 * false. The parameterless form is an entry without a file, such as a list's "All" item (IsDummy).
 * FieldIndex is the field chosen in this raster.
 */
using System.Collections.ObjectModel;
using System.IO;
using TeltaTro.RasterEngine.IO;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterViewModel : BaseVm
    {
        private string _displayName;
        private bool _isSelected;
        private int _fieldIndex;
        private int _selectedRasterFieldBandIndex = -1;

        public RasterViewModel()
        {
            FieldList = new ObservableCollection<RasterFieldViewModel>();
        }

        public RasterViewModel(string fileName)
            : this()
        {
            FileName = fileName;
            _displayName = Path.GetFileName(fileName);
            var info = RasterInfo.GetRasterInfo(fileName);
            IsValid = info != null;
            for (var i = 0; info != null && i < info.FieldInfo.Count; i++)
            {
                FieldList.Add(new RasterFieldViewModel(this, i, info.FieldInfo[i]));
            }
        }

        public string FileName { get; private set; }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<RasterFieldViewModel> FieldList { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsDummy { get; set; }

        public int FieldIndex
        {
            get { return _fieldIndex; }
            set
            {
                _fieldIndex = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The index chosen in this raster's list in a raster, field and band list; -1 for none.</summary>
        public int SelectedRasterFieldBandIndex
        {
            get { return _selectedRasterFieldBandIndex; }
            set
            {
                _selectedRasterFieldBandIndex = value;
                NotifyPropertyChanged();
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
