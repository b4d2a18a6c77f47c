// Stand-in for the raster engine's object-model helpers that the statistics tool uses.
using System.ComponentModel;

namespace TeltaTro.RasterEngine.OM
{
    /// <summary>Collects the engine's errors during an operation.</summary>
    public class ExceptionManager
    {
    }

    /// <summary>Whether the statistics of the chosen raster must be computed before they are shown.</summary>
    public class CalculateStatRequired : INotifyPropertyChanged
    {
        private bool _isCalculateStatRequired;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsCalculateStatRequired
        {
            get { return _isCalculateStatRequired; }
            set
            {
                _isCalculateStatRequired = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCalculateStatRequired"));
            }
        }
    }
}
