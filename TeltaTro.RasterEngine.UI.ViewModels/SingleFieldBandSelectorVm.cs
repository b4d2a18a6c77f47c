/*
 * The fields and bands of the selected raster (SelectedRasterVm), to choose either all fields and
 * all bands (IsAllFieldBandSelected) or one field (its IsSelected) with some of its bands (theirs).
 * Selecting a raster chooses its first field with all its bands, unless all are chosen.
 * AllSingleEnabled tells the view which bands the user may not uncheck: "All" (all are chosen),
 * "Single" (the one band left checked) or "" (none). IsBandAlwaysDisabled, which would keep every
 * band fixed, stays false: no tool fixes them. IsVisible is true when the raster offers a choice.
 */
using System.Linq;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class SingleFieldBandSelectorVm : BaseVm
    {
        private RasterViewModel _selectedRasterVm = new RasterViewModel();
        private bool _isAllFieldBandSelected;
        private string _allSingleEnabled = string.Empty;
        private string _selectedFieldBand;

        public RasterViewModel SelectedRasterVm
        {
            get { return _selectedRasterVm; }
            set
            {
                _selectedRasterVm = value;
                var field = value == null ? null : value.FieldList.FirstOrDefault();
                if (!IsAllFieldBandSelected)
                {
                    AllSingleEnabled = string.Empty;
                    if (field != null)
                    {
                        field.IsSelected = true;
                        foreach (var band in field.BandList)
                        {
                            band.IsSelected = true;
                        }

                        AllSingleEnabled = field.BandList.Count == 1 ? "Single" : string.Empty;
                    }
                }

                NotifyPropertyChanged();
                NotifyPropertyChanged("IsVisible");
            }
        }

        public bool IsAllFieldBandSelected
        {
            get { return _isAllFieldBandSelected; }
            set
            {
                _isAllFieldBandSelected = value;
                if (value)
                {
                    AllSingleEnabled = "All";
                    SelectedFieldBand = Strings.FieldBand_AllFieldsAllBands;
                }

                NotifyPropertyChanged();
            }
        }

        public string AllSingleEnabled
        {
            get { return _allSingleEnabled; }
            set
            {
                _allSingleEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsBandAlwaysDisabled { get; private set; }

        /// <summary>The words shown for the choice of all fields and bands.</summary>
        public string SelectedFieldBand
        {
            get { return _selectedFieldBand; }
            set
            {
                _selectedFieldBand = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get
            {
                return SelectedRasterVm != null
                    && (SelectedRasterVm.FieldList.Count > 1 || SelectedRasterVm.FieldList.Any(f => f.BandList.Count > 1));
            }
        }
    }
}
