/*
 * A choice among rasters (RasterList, also read as CombinedRasterList) with their fields and bands.
 * Single choice: SelectedRaster and, among its fields, SelectedField (the raster's FieldIndex),
 * picked in a popup (IsPopupOpen). Multiple choice: the checked rasters, fields and bands, kept by
 * AddSelectedRaster and RemoveSelectedRaster; SelectedRasters holds the rasters with something
 * checked.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterFieldBandSelectVm : BaseVm
    {
        private RasterViewModel _selectedRaster;
        private ObservableCollection<RasterViewModel> _selectedRasters = new ObservableCollection<RasterViewModel>();
        private bool _isPopupOpen;

        public RasterFieldBandSelectVm()
        {
            RasterList = new ObservableCollection<RasterViewModel>();
        }

        public ObservableCollection<RasterViewModel> RasterList { get; private set; }

        /// <summary>The same list, under the name the tools' input selectors read it by.</summary>
        public ObservableCollection<RasterViewModel> CombinedRasterList
        {
            get { return RasterList; }
        }

        public RasterViewModel SelectedRaster
        {
            get { return _selectedRaster; }
            set
            {
                _selectedRaster = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("SelectedField");
            }
        }

        public RasterFieldViewModel SelectedField
        {
            get { return SelectedRaster == null ? null : SelectedRaster.FieldList.ElementAtOrDefault(SelectedRaster.FieldIndex); }
            set
            {
                value.Parent.FieldIndex = value.FieldIndex;
                SelectedRaster = value.Parent;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<RasterViewModel> SelectedRasters
        {
            get { return _selectedRasters; }
            set
            {
                _selectedRasters = value;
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

        /// <summary>Checks the raster, and the field and the band when they are given.</summary>
        public void AddSelectedRaster(RasterViewModel raster, RasterFieldViewModel field, RasterBandViewModel band)
        {
            raster.IsSelected = true;
            if (field != null)
            {
                field.IsSelected = true;
            }

            if (band != null)
            {
                band.IsSelected = true;
            }

            if (!SelectedRasters.Contains(raster))
            {
                SelectedRasters.Add(raster);
            }
        }

        /// <summary>
        /// Unchecks the band when it is given, the field when it is given and none of its bands is
        /// left checked, and the raster when no field is given or none of its fields is left checked.
        /// </summary>
        public void RemoveSelectedRaster(RasterViewModel raster, RasterFieldViewModel field, RasterBandViewModel band)
        {
            if (band != null)
            {
                band.IsSelected = false;
            }

            if (field != null && !field.BandList.Any(b => b.IsSelected))
            {
                field.IsSelected = false;
            }

            if (field == null || !raster.FieldList.Any(f => f.IsSelected))
            {
                raster.IsSelected = false;
                SelectedRasters.Remove(raster);
            }
        }
    }
}
