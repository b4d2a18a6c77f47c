/*
 * The number of bins of the statistics tool's histogram. A count below one is refused: it is
 * recorded as a validation error (HasError) and the count stays as it was.
 */
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class BinCountViewModel : BaseVm
    {
        private int _binCount = 10;

        public int BinCount
        {
            get { return _binCount; }
            set
            {
                if (value < 1)
                {
                    AddValidationError("BinCount", Strings.Statistics_BinCount_Invalid);
                    return;
                }

                RemoveValidationError("BinCount");
                _binCount = value;
                NotifyPropertyChanged();
            }
        }
    }
}
