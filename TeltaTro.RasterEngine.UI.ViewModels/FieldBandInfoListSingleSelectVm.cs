/*
 * One band of one field, chosen from a popup list of the selected raster's fields and their bands.
 * Selecting a raster (SelectedRasterVm) fills FieldList and chooses the first band of the raster's
 * chosen field (its FieldIndex); the view writes the chosen field's name and index and the band's
 * index. IsVisible is true when the raster offers a choice.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// Keeps the popup's list and the chosen field and band together; within this class only the
    /// SelectedRasterVm setter rebuilds FieldList, so the list and the selection always change at
    /// once.
    /// </summary>
    public class FieldBandInfoListSingleSelectVm : BaseVm
    {
        private RasterViewModel _selectedRasterVm;
        private string _selectedField;
        private uint _selectedFieldIndex;
        private uint _selectedBandIndex;
        private bool _isPopupOpen;

        public FieldBandInfoListSingleSelectVm()
        {
            FieldList = new ObservableCollection<FieldBandInfo>();
        }

        public RasterViewModel SelectedRasterVm
        {
            get { return _selectedRasterVm; }
            set
            {
                _selectedRasterVm = value;
                // A null raster leaves FieldList empty, so nothing below is chosen and the
                // selection falls back to null and 0.
                FieldList.Clear();
                foreach (var field in value == null ? Enumerable.Empty<RasterFieldViewModel>() : value.FieldList)
                {
                    FieldList.Add(new FieldBandInfo(field));
                }

                // The raster's FieldIndex is used as a position in the rebuilt list; out of range
                // or with a null raster ElementAtOrDefault gives null, e.g. FieldIndex 3 with
                // three fields picks nothing, leaving SelectedField null and SelectedFieldIndex 0.
                var chosen = FieldList.ElementAtOrDefault(value == null ? 0 : value.FieldIndex);
                if (chosen != null && chosen.BandInfos.Count > 0)
                {
                    // A field without bands keeps its band selection as it is, since index 0 would
                    // name no band.
                    chosen.SelectedItemIndex = 0;
                }

                SelectedField = chosen == null ? null : chosen.FieldName;
                // Takes the field's own FieldIndex, which SelectedFieldVm matches later, not the
                // field's position in FieldList.
                SelectedFieldIndex = chosen == null ? 0 : (uint)chosen.FieldIndex;
                SelectedBandIndex = 0;
                // IsVisible is computed from FieldList, so it is announced only after the list has
                // been rebuilt.
                NotifyPropertyChanged();
                NotifyPropertyChanged("IsVisible");
            }
        }

        public ObservableCollection<FieldBandInfo> FieldList { get; private set; }

        public string SelectedField
        {
            get { return _selectedField; }
            set
            {
                _selectedField = value;
                NotifyPropertyChanged();
            }
        }

        public uint SelectedFieldIndex
        {
            get { return _selectedFieldIndex; }
            set
            {
                _selectedFieldIndex = value;
                NotifyPropertyChanged();
                // SelectedFieldVm is derived from this index and has no setter, so its change must
                // be announced here.
                NotifyPropertyChanged("SelectedFieldVm");
            }
        }

        public FieldBandInfo SelectedFieldVm
        {
            // Null when no field in the list carries the index, as with an empty list.
            get { return FieldList.FirstOrDefault(f => f.FieldIndex == SelectedFieldIndex); }
        }

        public uint SelectedBandIndex
        {
            get { return _selectedBandIndex; }
            set
            {
                _selectedBandIndex = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsPopupOpen
        {
            get { return _isPopupOpen; }
            set
            {
                _isPopupOpen = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsVisible
        {
            // One field with one band offers nothing to choose (false); two fields, or one field
            // with three bands, do (true).
            get { return FieldList.Count > 1 || FieldList.Any(f => f.BandInfos.Count > 1); }
        }
    }
}
