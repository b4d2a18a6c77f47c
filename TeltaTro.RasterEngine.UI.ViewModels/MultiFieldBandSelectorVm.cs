/*
 * The fields and bands of the selected raster (SelectedRasterVm), each field checked on its own
 * (IsSelected). SelectedField is the field whose band was picked last; picking checks it.
 */
using System.Collections.ObjectModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class MultiFieldBandSelectorVm : BaseVm
    {
        private RasterViewModel _selectedRasterVm = new RasterViewModel();
        private RasterFieldViewModel _selectedField;

        public RasterViewModel SelectedRasterVm
        {
            get { return _selectedRasterVm; }
            set
            {
                _selectedRasterVm = value;
                SelectedField = null;
                NotifyPropertyChanged();
                NotifyPropertyChanged("FieldList");
            }
        }

        public ObservableCollection<RasterFieldViewModel> FieldList
        {
            get { return SelectedRasterVm == null ? null : SelectedRasterVm.FieldList; }
        }

        public RasterFieldViewModel SelectedField
        {
            get { return _selectedField; }
            set
            {
                _selectedField = value;
                if (value != null)
                {
                    value.IsSelected = true;
                }

                NotifyPropertyChanged();
            }
        }
    }
}
