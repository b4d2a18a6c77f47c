// Stand-in for the raster engine's merge input: one grid to merge, the primary one first.
using System.ComponentModel;

namespace TeltaTro.RasterEngine.Common
{
    public class MergeGridItem : INotifyPropertyChanged
    {
        private bool _isPrimary;

        public event PropertyChangedEventHandler PropertyChanged;

        public string GridFileName { get; set; }

        public bool IsPrimary
        {
            get { return _isPrimary; }
            set
            {
                _isPrimary = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPrimary"));
            }
        }

        public bool HasError { get; set; }
    }
}
