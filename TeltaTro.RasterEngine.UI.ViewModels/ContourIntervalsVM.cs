/*
 * The contour interval setup (ContourIntervalSetup): the interval settings that the user edits
 * and OK stores back into the contour tool's ContourModel (CurrentContourModel). The rows shown
 * follow the tool's contour method, the interval method (IntervalMethod: a spacing between
 * contours, or a number of contours spread over the data range), the contour type and the
 * major-interval and source-colour flags. Setting IntervalMethod to null gives a new choice, so
 * that each opening of the setup listens to a choice of its own.
 */
using System.Collections.Generic;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ContourIntervalsVM : BaseVm
    {
        private KeyValueSelectorVm<string, byte> _intervalMethod;
        private uint _interval;
        private double _spacing;
        private bool _showBorderInRegion;
        private bool _useColorFromSrcGrid;
        private bool _createMajorInterval;
        private int _majorintervalAfter;

        public ContourIntervalsVM(ContourModel currentContourModel)
        {
            CurrentContourModel = currentContourModel;
            IntervalMethod = null;
            InputDataRangeMinimum = new DataRangeValueVm();
            InputDataRangeMaximum = new DataRangeValueVm();
            IntervalStyle = new ContourUIStyle();
            MajorIntervalStyle = new ContourUIStyle();
        }

        public ContourModel CurrentContourModel { get; private set; }

        public ContourType ContourType { get; set; }

        [PropertyId("ID_IntervalMethod")]
        public KeyValueSelectorVm<string, byte> IntervalMethod
        {
            get { return _intervalMethod; }
            set
            {
                _intervalMethod = value ?? NewIntervalMethod();
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_DataRange_Minimum")]
        public DataRangeValueVm InputDataRangeMinimum { get; private set; }

        [PropertyId("ID_DataRange_Maximum")]
        public DataRangeValueVm InputDataRangeMaximum { get; private set; }

        [PropertyId("ID_ContourInterval")]
        public uint Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ContourSpacing")]
        public double Spacing
        {
            get { return _spacing; }
            set
            {
                _spacing = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ContourShowBorderInRegion")]
        public bool ShowBorderInRegion
        {
            get { return _showBorderInRegion; }
            set
            {
                _showBorderInRegion = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_UseColorFromSrcGrid")]
        public bool UseColorFromSrcGrid
        {
            get { return _useColorFromSrcGrid; }
            set
            {
                _useColorFromSrcGrid = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ContourIntervalStyle")]
        public ContourUIStyle IntervalStyle { get; set; }

        [PropertyId("ID_Contour_CreateMajorInterval")]
        public bool CreateMajorInterval
        {
            get { return _createMajorInterval; }
            set
            {
                _createMajorInterval = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Contour_MajorIntervalStep")]
        public int MajorintervalAfter
        {
            get { return _majorintervalAfter; }
            set
            {
                _majorintervalAfter = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ContourMajorIntervalStyle")]
        public ContourUIStyle MajorIntervalStyle { get; set; }

        /// <summary>The interval methods in the order of IntervalType, the first chosen.</summary>
        private static KeyValueSelectorVm<string, byte> NewIntervalMethod()
        {
            var method = new KeyValueSelectorVm<string, byte>();
            method.AddValue(new KeyValuePair<string, byte>(Strings.IntervalMethod_Spacing, (byte)IntervalType.SpecifyContOnContDifference));
            method.AddValue(new KeyValuePair<string, byte>(Strings.IntervalMethod_Count, (byte)IntervalType.SpecifyContOnContSpacing));
            method.SelectedIndex = 0;
            return method;
        }
    }
}
