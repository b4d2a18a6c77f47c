/*
 * A band of a raster field (Parent), shown by its name.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RasterBandViewModel : BaseVm
    {
        private bool _isSelected;

        public RasterBandViewModel(RasterFieldViewModel parent, int bandIndex, string name)
        {
            Parent = parent;
            BandIndex = bandIndex;
            Name = name;
        }

        public RasterFieldViewModel Parent { get; private set; }

        /// <summary>
        /// The band's position in its field's BandInfo list, counted from 0, as
        /// RasterFieldViewModel's constructor numbers the bands.
        /// </summary>
        public int BandIndex { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// AddSelectedRaster checks this and RemoveSelectedRaster unchecks it. RemoveSelectedRaster
        /// then keeps the field checked only while another band of it still is. Every set notifies,
        /// even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
