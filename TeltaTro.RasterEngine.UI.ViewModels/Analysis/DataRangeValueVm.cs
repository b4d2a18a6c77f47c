/*
 * One end of the data range over which an interval setup lays its intervals (its minimum or its
 * maximum), edited in the setup's property grid.
 */
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class DataRangeValueVm : BaseVm
    {
        private double _fieldValue;

        [PropertyId("ID_DataRange_Value")]
        public double FieldValue
        {
            get { return _fieldValue; }
            set
            {
                _fieldValue = value;
                NotifyPropertyChanged();
            }
        }
    }
}
