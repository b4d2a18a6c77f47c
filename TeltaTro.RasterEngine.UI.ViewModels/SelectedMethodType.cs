/*
 * How the classification's intervals are set up: by their number, or by the size of each one. The
 * order is that of ClassifiedIntervalsVm's method list.
 */
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public enum SelectedMethodType
    {
        TotalNumberOfIntervals,
        EachIntervalDiff
    }
}
