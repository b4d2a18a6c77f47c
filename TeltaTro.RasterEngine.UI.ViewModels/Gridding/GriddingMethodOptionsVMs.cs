/*
 * The options of each gridding method, which GridCreationViewModel shows for the chosen method.
 * Every method says how points that fall together are treated (CoincidentPointMethods: the first
 * keeps them all, the others merge those closer than CoincidentPointRange). The methods that
 * estimate between points clip cells away (Clipping: none, 0; farther than Near from a point, 1;
 * nearer than Near or farther than Far, 2; by the region ClipPolygonRegion, keeping the cells
 * inside or outside it by ClipAction, 3), each naming those settings with its own ids.
 * Inverse distance weighting weighs points by the model of IdwModels (Power, Nugget, Range) and
 * may taper (Tapper) the weights from TaperFrom to TaperTo towards TaperBackground. Minimum
 * curvature starts from the points stamped by StampingMethod (within Range and Radius for the
 * fifth). Natural neighbour may weigh by a Gaussian of the distance (GaussianDistanceWeighted),
 * over GaussianRange unless AutoGaussianRange. Data density may count a field's value as the
 * points' sample count (UseFieldAsSampleCount), once the tool has a field to grid.
 */
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// GridCreationViewModel keeps one instance of each subclass and, for a run, sends the chosen
    /// method's CoincidentPointMethods and CoincidentPointRange under these shared ids; it reads
    /// Clipping only from subclasses of GriddingClippedMethodOptionsVm.
    /// </summary>
    public abstract class GriddingMethodOptionsVm : BaseVm
    {
        protected GriddingMethodOptionsVm()
        {
            // Four choices keyed Gridding_CoincidentPoint_0 to _3 and valued 0 to 3, with the
            // first chosen, so a new instance starts at choice 0.
            CoincidentPointMethods = GriddingChoices.Create("Gridding_CoincidentPoint_", 4);
        }

        [PropertyId("ID_Gridding_CoincidentPointMethods")]
        public KeyValueSelectorVm<string, int> CoincidentPointMethods { get; private set; }

        /// <summary>
        /// A plain property: it starts at 0 and raises no change notice.
        /// </summary>
        [PropertyId("ID_Gridding_CoincidentPointRange")]
        public double CoincidentPointRange { get; set; }
    }

    /// <summary>
    /// Holds the clip settings; each subclass overrides Near, Far, ClipPolygonRegion and ClipAction
    /// only to attach its own PropertyId, and every override goes through base, so the values live
    /// here whichever id the view edits them under.
    /// </summary>
    public abstract class GriddingClippedMethodOptionsVm : GriddingMethodOptionsVm
    {
        /// <summary>
        /// Created per instance and never replaced: ClipAction has no setter, so the view changes
        /// the choice inside this selector (two choices valued 0 and 1, the first chosen).
        /// </summary>
        private readonly KeyValueSelectorVm<string, int> _clipAction = GriddingChoices.Create("GriddingOptions_ClipAction_", 2);

        protected GriddingClippedMethodOptionsVm()
        {
            // Four clipping choices valued 0 to 3, with the first chosen.
            Clipping = GriddingChoices.Create("Gridding_Clipping_", 4);
        }

        [PropertyId("ID_Gridding_Clipping")]
        public KeyValueSelectorVm<string, int> Clipping { get; private set; }

        public virtual double Near { get; set; }

        public virtual double Far { get; set; }

        public virtual string ClipPolygonRegion { get; set; }

        public virtual KeyValueSelectorVm<string, int> ClipAction
        {
            get { return _clipAction; }
        }
    }

    /// <summary>
    /// Overrides the clip members under GriddingIDW_ ids and adds the model and taper settings.
    /// </summary>
    public class GriddingIdwMethodOptionsVM : GriddingClippedMethodOptionsVm
    {
        private double _nugget;
        private bool _tapper;

        public GriddingIdwMethodOptionsVM()
        {
            // Each GriddingIdwModel member is valued by its number converted to byte, which
            // Convert.ToByte rejects with an exception above 255; its text comes from
            // Gridding_IdwModel_ plus the member's name.
            IdwModels = GriddingChoices.Create<GriddingIdwModel>("Gridding_IdwModel_");
            // Power starts at 2, while Range, TaperFrom, TaperTo and TaperBackground start at 0.
            Power = 2;
        }

        [PropertyId("ID_GriddingIDW_Model")]
        public KeyValueSelectorVm<string, byte> IdwModels { get; private set; }

        [PropertyId("ID_GriddingIDW_Power")]
        public double Power { get; set; }

        /// <summary>
        /// Nugget and Tapper raise change notices, unlike the plain properties beside them, so
        /// bindings on them refresh when they change.
        /// </summary>
        [PropertyId("ID_GriddingIDW_Nugget")]
        public double Nugget
        {
            get { return _nugget; }
            set
            {
                _nugget = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_GriddingIDW_Range")]
        public double Range { get; set; }

        [PropertyId("ID_GriddingIDW_Taper")]
        public bool Tapper
        {
            get { return _tapper; }
            set
            {
                _tapper = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_GriddingIDW_TaperFrom")]
        public double TaperFrom { get; set; }

        [PropertyId("ID_GriddingIDW_TaperTo")]
        public double TaperTo { get; set; }

        [PropertyId("ID_GriddingIDW_TaperBackground")]
        public double TaperBackground { get; set; }

        /// <summary>
        /// Reads and writes base.Near unchanged; only the id differs from the other methods.
        /// </summary>
        [PropertyId("GriddingIDW_Near")]
        public override double Near { get { return base.Near; } set { base.Near = value; } }

        [PropertyId("GriddingIDW_Far")]
        public override double Far { get { return base.Far; } set { base.Far = value; } }

        [PropertyId("GriddingIDW_ClipPolygonRegion")]
        public override string ClipPolygonRegion { get { return base.ClipPolygonRegion; } set { base.ClipPolygonRegion = value; } }

        /// <summary>
        /// Returns the base's single selector; there is no setter to override.
        /// </summary>
        [PropertyId("GriddingIDW_Clip_Action")]
        public override KeyValueSelectorVm<string, int> ClipAction { get { return base.ClipAction; } }
    }

    /// <summary>
    /// Uses the same clip pattern as IDW, under GriddingTriangulation_ ids, with nothing added.
    /// </summary>
    public class TriangulationMethodOptionsVM : GriddingClippedMethodOptionsVm
    {
        [PropertyId("GriddingTriangulation_Near")]
        public override double Near { get { return base.Near; } set { base.Near = value; } }

        [PropertyId("GriddingTriangulation_Far")]
        public override double Far { get { return base.Far; } set { base.Far = value; } }

        [PropertyId("GriddingTriangulation_ClipPolygonRegion")]
        public override string ClipPolygonRegion { get { return base.ClipPolygonRegion; } set { base.ClipPolygonRegion = value; } }

        [PropertyId("GriddingTriangulation_Clip_Action")]
        public override KeyValueSelectorVm<string, int> ClipAction { get { return base.ClipAction; } }
    }

    /// <summary>
    /// Uses the same clip pattern, under GriddingDataPointSeparation_ ids, with nothing added.
    /// </summary>
    public class DataPointSeparationMethodOptionsVM : GriddingClippedMethodOptionsVm
    {
        [PropertyId("GriddingDataPointSeparation_Near")]
        public override double Near { get { return base.Near; } set { base.Near = value; } }

        [PropertyId("GriddingDataPointSeparation_Far")]
        public override double Far { get { return base.Far; } set { base.Far = value; } }

        [PropertyId("GriddingDataPointSeparation_ClipPolygonRegion")]
        public override string ClipPolygonRegion { get { return base.ClipPolygonRegion; } set { base.ClipPolygonRegion = value; } }

        [PropertyId("GriddingDataPointSeparation_Clip_Action")]
        public override KeyValueSelectorVm<string, int> ClipAction { get { return base.ClipAction; } }
    }

    /// <summary>
    /// Uses the clip pattern under GriddingMinCurv_ ids, plus the stamping choice with its Range
    /// and Radius.
    /// </summary>
    public class MinimumCurvatureMethodOptionsVM : GriddingClippedMethodOptionsVm
    {
        public MinimumCurvatureMethodOptionsVM()
        {
            // Five choices valued 0 to 4, with the first chosen; Range and Radius are plain
            // properties that start at 0.
            StampingMethod = GriddingChoices.Create("Gridding_MinCurvStamping_", 5);
        }

        [PropertyId("ID_GriddingMinCurv_StampingMethod")]
        public KeyValueSelectorVm<string, int> StampingMethod { get; private set; }

        [PropertyId("GriddingMinCurv_Range")]
        public double Range { get; set; }

        [PropertyId("GriddingMinCurv_Radius")]
        public double Radius { get; set; }

        [PropertyId("GriddingMinCurv_Near")]
        public override double Near { get { return base.Near; } set { base.Near = value; } }

        [PropertyId("GriddingMinCurv_Far")]
        public override double Far { get { return base.Far; } set { base.Far = value; } }

        [PropertyId("GriddingMinCurv_ClipPolygonRegion")]
        public override string ClipPolygonRegion { get { return base.ClipPolygonRegion; } set { base.ClipPolygonRegion = value; } }

        [PropertyId("GriddingMinCurv_Clip_Action")]
        public override KeyValueSelectorVm<string, int> ClipAction { get { return base.ClipAction; } }
    }

    /// <summary>
    /// Uses the clip pattern under GriddingNaturalNeighbour_ ids, plus the Gaussian weighting
    /// settings.
    /// </summary>
    public class NaturalNeighbourIntegrationOptionsVm : GriddingClippedMethodOptionsVm
    {
        private bool _gaussianDistanceWeighted;
        /// <summary>
        /// Starts true, while GaussianDistanceWeighted starts false; both raise change notices so
        /// that dependent bindings refresh.
        /// </summary>
        private bool _autoGaussianRange = true;

        [PropertyId("ID_Gridding_GaussianDistanceWeighted")]
        public bool GaussianDistanceWeighted
        {
            get { return _gaussianDistanceWeighted; }
            set
            {
                _gaussianDistanceWeighted = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Gridding_AutoGaussianRange")]
        public bool AutoGaussianRange
        {
            get { return _autoGaussianRange; }
            set
            {
                _autoGaussianRange = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_Gridding_GaussianRange")]
        public double GaussianRange { get; set; }

        [PropertyId("GriddingNaturalNeighbour_Near")]
        public override double Near { get { return base.Near; } set { base.Near = value; } }

        [PropertyId("GriddingNaturalNeighbour_Far")]
        public override double Far { get { return base.Far; } set { base.Far = value; } }

        [PropertyId("GriddingNaturalNeighbour_ClipPolygonRegion")]
        public override string ClipPolygonRegion { get { return base.ClipPolygonRegion; } set { base.ClipPolygonRegion = value; } }

        [PropertyId("GriddingNaturalNeighbour_Clip_Action")]
        public override KeyValueSelectorVm<string, int> ClipAction { get { return base.ClipAction; } }
    }

    /// <summary>
    /// Uses the clip pattern under GriddingNearestNeighbour_ ids, with nothing added.
    /// </summary>
    public class NearestNeighbourIntegrationOptionsVm : GriddingClippedMethodOptionsVm
    {
        [PropertyId("GriddingNearestNeighbour_Near")]
        public override double Near { get { return base.Near; } set { base.Near = value; } }

        [PropertyId("GriddingNearestNeighbour_Far")]
        public override double Far { get { return base.Far; } set { base.Far = value; } }

        [PropertyId("GriddingNearestNeighbour_ClipPolygonRegion")]
        public override string ClipPolygonRegion { get { return base.ClipPolygonRegion; } set { base.ClipPolygonRegion = value; } }

        [PropertyId("GriddingNearestNeighbour_Clip_Action")]
        public override KeyValueSelectorVm<string, int> ClipAction { get { return base.ClipAction; } }
    }

    /// <summary>
    /// Not a clipped subclass, so for this method the run gets null under ID_Gridding_Clipping and
    /// only the coincident point settings apply.
    /// </summary>
    public class StampingMethodOptionsVM : GriddingMethodOptionsVm
    {
    }

    /// <summary>
    /// Also not clipped; it keeps a reference to the tool that owns it but reads nothing from it
    /// itself.
    /// </summary>
    public class DataDensityMethodOptionsVM : GriddingMethodOptionsVm
    {
        public DataDensityMethodOptionsVM(GridCreationViewModel gridCreationVm)
        {
            // GridCreationViewModel passes itself while its own constructor is still running, so
            // members it sets after this call, such as StampingMethodOptions and
            // GeometryMoreOptions, are still null at that moment.
            GridCreationVm = gridCreationVm;
        }

        public GridCreationViewModel GridCreationVm { get; private set; }

        /// <summary>
        /// A plain property: it starts false and raises no change notice.
        /// </summary>
        [PropertyId("ID_GriddingDD_UseFieldAsSampleCount")]
        public bool UseFieldAsSampleCount { get; set; }
    }
}
