/*
 * A raster field in a single-choice list of fields and bands: its bands are also its BandInfos,
 * and SelectedItemIndex is the band chosen in it (-1 for none).
 */
using System.Collections.ObjectModel;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class FieldBandInfo : RasterFieldViewModel
    {
        private int _selectedItemIndex = -1;

        public FieldBandInfo(RasterFieldViewModel field)
            : base(field.Parent, field.FieldIndex, field.Field)
        {
        }

        public ObservableCollection<RasterBandViewModel> BandInfos
        {
            get { return BandList; }
        }

        public int SelectedItemIndex
        {
            get { return _selectedItemIndex; }
            set
            {
                _selectedItemIndex = value;
                NotifyPropertyChanged();
            }
        }
    }
}
