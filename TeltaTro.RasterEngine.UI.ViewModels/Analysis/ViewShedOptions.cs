/*
 * The observer options of the viewshed, for one point (SinglePointMoreOptions) or for the points of a
 * vector table (MultiPointsMoreOptions): the observer's location, height above the ground, the offset
 * of the target above the ground and the radius to look within, and more options: a sweep of the
 * given angle around the azimuth, smoothing the output with a filter of the given width, and a
 * classified output. Several points may count how many of them see each cell instead of smoothing.
 * The filter (ViewshedOptionsFilter) hides what the switches turn off.
 */
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    /// <summary>A value that the view edits in a template of its type.</summary>
    public class ViewShedValue : BaseVm
    {
        /// <summary>
        /// Starts at 0, so an object made without an initializer, such as an offset or the
        /// multi-point sweep azimuth, begins at 0.
        /// </summary>
        private double _value;

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                // Every assignment notifies, also when the value is unchanged.
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Adds no members; only the type sets it apart. ViewShedViewmodel.AddSettings replaces any
    /// ViewShedValue in the settings by its Value, so this and each sibling type reach the engine
    /// as a plain double.
    /// </summary>
    public class SinglePointHeight : ViewShedValue
    {
    }

    public class SinglePointOffSet : ViewShedValue
    {
    }

    public class SinglePointRadius : ViewShedValue
    {
    }

    /// <summary>
    /// The same shape as the single-point types, kept as separate types for the multi-point
    /// options.
    /// </summary>
    public class MultiPointsHeight : ViewShedValue
    {
    }

    public class MultiPointsOffSet : ViewShedValue
    {
    }

    public class MultiPointsRadius : ViewShedValue
    {
    }

    public class MultiPointsSweepAzimuth : ViewShedValue
    {
    }

    public class MultiPointsSweepAngle : ViewShedValue
    {
    }

    /// <summary>
    /// One type for both origins: SinglePointMoreOptions and MultiPointsMoreOptions each make their
    /// own instance, with a width of 3.
    /// </summary>
    public class ViewShedFilterWidth : ViewShedValue
    {
    }

    /// <summary>The observer's location as typed, checked by the view's validation rule.</summary>
    public class SinglePointXy : BaseVm
    {
        /// <summary>
        /// Kept as text, starting at "0", so the field can hold what the user typed.
        /// ViewShedViewmodel.AddSettings turns both into doubles with double.Parse in the current
        /// culture, so "1.5" reads as one and a half only where the decimal mark is a point.
        /// </summary>
        private string _xCoordinate = "0";
        private string _yCoordinate = "0";

        public string XCoordinate
        {
            get { return _xCoordinate; }
            set
            {
                _xCoordinate = value;
                NotifyPropertyChanged();
            }
        }

        public string YCoordinate
        {
            get { return _yCoordinate; }
            set
            {
                _yCoordinate = value;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>The vector table whose points are the observers.</summary>
    public class MultiPointsTabFile : VectorTableSelectorVm
    {
    }

    /// <summary>
    /// Here the sweep azimuth and angle are plain doubles, while MultiPointsMoreOptions wraps them
    /// in ViewShedValue types, which AddSettings unwraps to their Value.
    /// </summary>
    public class SinglePointMoreOptions : BaseVm
    {
        private bool _useSweepAngle;
        private double _sweepAzimuth;
        /// <summary>
        /// A sweep of 90 around an azimuth of 0 is the start; both keep their values while
        /// ViewShedSinglePointUseSweepAngle is off.
        /// </summary>
        private double _sweepAngle = 90;
        private bool _smoothing;
        private bool _outputClassifiedRaster;
        /// <summary>
        /// Five classes until the user sets another number.
        /// </summary>
        private int _classCount = 5;

        public SinglePointMoreOptions()
        {
            // These objects are made once here and their setters are private, so bindings keep the
            // same instances and only their Value changes: height 2, offset 0, radius 1000 and
            // filter width 3.
            ViewShedSinglePointXy = new SinglePointXy();
            ViewShedSinglePointHeight = new SinglePointHeight { Value = 2 };
            ViewShedSinglePointOffset = new SinglePointOffSet();
            ViewShedSinglePointRadius = new SinglePointRadius { Value = 1000 };
            ViewShedSinglePointFilterWidth = new ViewShedFilterWidth { Value = 3 };
        }

        /// <summary>
        /// Most property ids below recur in MultiPointsMoreOptions; the location and the smoothing
        /// switch have ids of their own, and ViewShedViewmodel shows only one of the two objects at
        /// a time through ViewShedPointOptions.
        /// </summary>
        [PropertyId("ID_ViewShed_PointXy")]
        public SinglePointXy ViewShedSinglePointXy { get; private set; }

        [PropertyId("ID_ViewShed_Height")]
        public SinglePointHeight ViewShedSinglePointHeight { get; private set; }

        [PropertyId("ID_ViewShed_Offset")]
        public SinglePointOffSet ViewShedSinglePointOffset { get; private set; }

        [PropertyId("ID_ViewShed_Radius")]
        public SinglePointRadius ViewShedSinglePointRadius { get; private set; }

        [PropertyId("ID_ViewShedOptions_UseSweepAngle")]
        public bool ViewShedSinglePointUseSweepAngle
        {
            get { return _useSweepAngle; }
            set
            {
                _useSweepAngle = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_SweepAzimuth")]
        public double ViewShedSinglePointSweepAzimuth
        {
            get { return _sweepAzimuth; }
            set
            {
                _sweepAzimuth = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_SweepAngle")]
        public double ViewShedSinglePointSweepAngle
        {
            get { return _sweepAngle; }
            set
            {
                _sweepAngle = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_Smoothing")]
        public bool ViewShedSinglePointSmoothing
        {
            get { return _smoothing; }
            set
            {
                _smoothing = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_FilterWidth")]
        public ViewShedFilterWidth ViewShedSinglePointFilterWidth { get; private set; }

        /// <summary>
        /// ViewShedViewmodel.SetSinglePointOutType reads this: true gives a Classified output
        /// field, false a BytePixelField.
        /// </summary>
        [PropertyId("ID_ViewShedOptions_OutputClassifiedRaster")]
        public bool ViewShedSinglePointOutputClassifiedRaster
        {
            get { return _outputClassifiedRaster; }
            set
            {
                _outputClassifiedRaster = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The number of classes of the smoothed, classified output.</summary>
        [PropertyId("ID_ViewShedOptions_Classification")]
        public int ViewShedSinglePointClassification
        {
            get { return _classCount; }
            set
            {
                _classCount = value;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Carries the single-point options with observers taken from a vector table instead of typed
    /// coordinates, and one switch more, ComputeVisibilityCount.
    /// </summary>
    public class MultiPointsMoreOptions : BaseVm
    {
        private bool _useSweepAngle;
        private bool _smoothing;
        /// <summary>
        /// Read by ViewShedViewmodel.SetMultiPointsOutType after the classified switch: both on
        /// gives Classified, only this one ShortPixelField, neither BytePixelField.
        /// </summary>
        private bool _computeVisibilityCount;
        private bool _outputClassifiedRaster;
        /// <summary>
        /// Five classes until the user sets another number; independent of the single-point count.
        /// </summary>
        private int _classCount = 5;

        public MultiPointsMoreOptions()
        {
            // Only created here; its table list is loaded by Refresh, which ViewShedViewmodel
            // calls.
            ViewShedMultiPointsTabFile = new MultiPointsTabFile();
            ViewShedMultiPointsHeight = new MultiPointsHeight { Value = 2 };
            ViewShedMultiPointsOffSet = new MultiPointsOffSet();
            ViewShedMultiPointsRadius = new MultiPointsRadius { Value = 1000 };
            ViewShedMultiPointsSweepAzimuth = new MultiPointsSweepAzimuth();
            // Azimuth 0 and angle 90 match the single-point starting values.
            ViewShedMultiPointsSweepAngle = new MultiPointsSweepAngle { Value = 90 };
            ViewShedMultiPointsFilterWidth = new ViewShedFilterWidth { Value = 3 };
        }

        /// <summary>
        /// ViewShedViewmodel.AddSettings replaces this object in the settings by the first point of
        /// each selected object.
        /// </summary>
        [PropertyId("ID_ViewShed_TabFile")]
        public MultiPointsTabFile ViewShedMultiPointsTabFile { get; private set; }

        [PropertyId("ID_ViewShed_Height")]
        public MultiPointsHeight ViewShedMultiPointsHeight { get; private set; }

        [PropertyId("ID_ViewShed_Offset")]
        public MultiPointsOffSet ViewShedMultiPointsOffSet { get; private set; }

        [PropertyId("ID_ViewShed_Radius")]
        public MultiPointsRadius ViewShedMultiPointsRadius { get; private set; }

        [PropertyId("ID_ViewShedOptions_UseSweepAngle")]
        public bool ViewShedMultiPointsUseSweepAngle
        {
            get { return _useSweepAngle; }
            set
            {
                _useSweepAngle = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_SweepAzimuth")]
        public MultiPointsSweepAzimuth ViewShedMultiPointsSweepAzimuth { get; private set; }

        [PropertyId("ID_ViewShedOptions_SweepAngle")]
        public MultiPointsSweepAngle ViewShedMultiPointsSweepAngle { get; private set; }

        /// <summary>
        /// Its property id differs from the single-point smoothing id, unlike most other shared
        /// options.
        /// </summary>
        [PropertyId("ID_ViewShedMultiPointsSmoothing")]
        public bool ViewShedMultiPointsSmoothing
        {
            get { return _smoothing; }
            set
            {
                _smoothing = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_FilterWidth")]
        public ViewShedFilterWidth ViewShedMultiPointsFilterWidth { get; private set; }

        [PropertyId("ID_ViewShedMultiPointsComputeVisibilityCount")]
        public bool ViewShedMultiPointsComputeVisibilityCount
        {
            get { return _computeVisibilityCount; }
            set
            {
                _computeVisibilityCount = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_ViewShedOptions_OutputClassifiedRaster")]
        public bool ViewShedMultiPointsOutputClassifiedRaster
        {
            get { return _outputClassifiedRaster; }
            set
            {
                _outputClassifiedRaster = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The number of classes of the smoothed, classified output.</summary>
        [PropertyId("ID_ViewShedOptions_Classification")]
        public int ViewShedMultiPointsClassification
        {
            get { return _classCount; }
            set
            {
                _classCount = value;
                NotifyPropertyChanged();
            }
        }
    }
}
