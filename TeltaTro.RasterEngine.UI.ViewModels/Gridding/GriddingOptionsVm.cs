/*
 * The options of gridding's input, edited in the GriddingOptions panel on a copy of the tool's
 * and handed back on OK. Data conditioning is kept per field (DataConditioningCollection, one
 * GriddingOptionsModel per field to grid, shown while not ApplyToAll); the chosen field's model is
 * OptionsModel, whose switches and values the Is...Specified and ...Value properties show and
 * whose invalid values and ranges InValidRange edits. Choosing another field notifies
 * SelectedOptionsModelChanged; ApplySameOptionsToAllBands gives every field the chosen one's
 * conditioning. The points can be clipped (ClipRegionTypesVm, notified as SelectedRegionType) to a
 * rectangle (ClipRectangleRegionVm) or to the regions selected in the host (PolygonTypesVm, taken
 * by SetPolygonFile), keeping those inside or outside (ActionTypesVm). LAS point clouds
 * (IsLASFilteringApplicable) are filtered by the rule of LasFilterRule: its flags and band passes,
 * and for some rules class numbers (ClassfilterDetails), returns (LasReturnFilterRule, by return
 * numbers or counts) or intensity (LasIntensityFilterRule).
 */
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.OM;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels.CommonVM;
using TeltaTro.RasterEngine.UI.ViewModels.Gridding;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class GriddingOptionsVm : BaseVm
    {
        /// <summary>
        /// Keys for the Category attributes below, which group the properties into the data
        /// conditioning, clipping and LAS filter sections.
        /// </summary>
        private const string ConditioningCategory = "Category_GriddingOptions_DataConditioning";
        private const string ClippingCategory = "Category_GriddingOptions_Clipping";
        private const string LasCategory = "Category_GriddingOptions_LasFilter";
        /// <summary>
        /// The model of the chosen field. Every conditioning property of this class reads and
        /// writes through it, so it must never be null.
        /// </summary>
        private GriddingOptionsModel _optionsModel;
        private bool _applyToAll;

        /// <summary>
        /// With no model given, a fresh GriddingOptionsModel is used. The collection handler is
        /// attached before OptionsModel is first set, but it only acts on a SelectedValue change,
        /// so construction itself swaps nothing.
        /// </summary>
        public GriddingOptionsVm(GriddingOptionsModel optionsModel = null)
        {
            DataConditioningCollection = new KeyValueSelectorVm<string, GriddingOptionsModel>();
            DataConditioningCollection.PropertyChanged += (sender, e) =>
            {
                // A selection whose model is null is ignored, which keeps the current OptionsModel
                // and its editor.
                if (e.PropertyName == "SelectedValue" && DataConditioningCollection.SelectedValue.Value != null)
                {
                    OptionsModel = DataConditioningCollection.SelectedValue.Value;
                    // The editor is rebuilt for the new model because a GriddingInValidRange
                    // copies its lines from, and writes its edits back to, the model it was built
                    // with. Keeping the old editor would send edits to the previous field.
                    InValidRange = new GriddingInValidRange(OptionsModel, Strings.GridDataCond_SpecInvalidValues, Strings.GridDataCond_SpecInvalidRanges, true);
                    // There is no property by this name. The notice tells listeners that
                    // OptionsModel and every proxy property now read from another field's model.
                    NotifyPropertyChanged("SelectedOptionsModelChanged");
                }
            };
            // OptionsModel must be set before the GriddingInValidRange objects are built, because
            // their constructors read its lists.
            OptionsModel = optionsModel ?? new GriddingOptionsModel();
            InValidRange = new GriddingInValidRange(OptionsModel, Strings.GridDataCond_SpecInvalidValues, Strings.GridDataCond_SpecInvalidRanges, true);
            // Passing false gives these lists their own empty collections, detached from the
            // model, with ranges hidden. Both titles are the same text because only values are
            // shown. These two editors are built only here and are not rebuilt when the chosen
            // field changes.
            ClassfilterDetails = new GriddingInValidRange(OptionsModel, Strings.GriddingOptions_ClassNumbersList, Strings.GriddingOptions_ClassNumbersList, false);
            ReturnNumbersList = new GriddingInValidRange(OptionsModel, Strings.GriddingOptions_ReturnNumbersList, Strings.GriddingOptions_ReturnNumbersList, false);
            ClipRegionTypesVm = new KeyValueSelectorVm<int, string>();
            // Keys 0, 1 and 2 stand for no clipping, rectangle and regions. Index 0 starts with no
            // clipping.
            ClipRegionTypesVm.AddValue(new KeyValuePair<int, string>(0, Strings.GriddingOptions_ClipRegion_None));
            ClipRegionTypesVm.AddValue(new KeyValuePair<int, string>(1, Strings.Clip_Rect));
            ClipRegionTypesVm.AddValue(new KeyValuePair<int, string>(2, Strings.Clip_Regn));
            ClipRegionTypesVm.SelectedIndex = 0;
            // The handler is attached after SelectedIndex is set, so the initial choice raises no
            // SelectedRegionType notice. Later choices raise one.
            ClipRegionTypesVm.PropertyChanged += (sender, e) => Notify(e, "SelectedRegionType");
            ActionTypesVm = GriddingChoices.Create("GriddingOptions_ClipAction_", 2);
            ClipRectangleRegionVm = new RectangleRegionVm();
            PolygonTypesVm = new SelectorVM<string>();
            LasFilterRule = GriddingChoices.Create("GriddingOptions_LasFilterRule_", 8);
            // Only changes to SelectedValue are passed on, renamed to the selector's own property
            // name. The return and intensity rules at 203 and 205 work the same way.
            LasFilterRule.PropertyChanged += (sender, e) => Notify(e, "LasFilterRule");
            LasReturnFilterRule = GriddingChoices.Create("GriddingOptions_LasReturnFilterRule_", 9);
            LasReturnFilterRule.PropertyChanged += (sender, e) => Notify(e, "LasReturnFilterRule");
            LasIntensityFilterRule = GriddingChoices.Create("GriddingOptions_LasIntensityFilterRule_", 2);
            LasIntensityFilterRule.PropertyChanged += (sender, e) => Notify(e, "LasIntensityFilterRule");
            ScanAngleBandPass = new GriddingBandPass();
            IntensityBandPass = new GriddingBandPass();
            ZBandPass = new GriddingBandPass();
        }

        /// <summary>
        /// Setting this only stores and notifies. It copies no conditioning;
        /// ApplySameOptionsToAllBands does that when called.
        /// </summary>
        [PropertyId("GriddingOptions_ApplyToAll")]
        [Category(ConditioningCategory)]
        public bool ApplyToAll
        {
            get { return _applyToAll; }
            set
            {
                _applyToAll = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_DataConditioningCollection")]
        [Category(ConditioningCategory)]
        public KeyValueSelectorVm<string, GriddingOptionsModel> DataConditioningCollection { get; private set; }

        /// <summary>
        /// The setter notifies only OptionsModel. It neither rebuilds InValidRange nor notifies the
        /// proxy properties; the collection's selection handler does both.
        /// </summary>
        public GriddingOptionsModel OptionsModel
        {
            get { return _optionsModel; }
            set
            {
                _optionsModel = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("GriddingOptions_IsInValidRangeSpecified")]
        [Category(ConditioningCategory)]
        public bool IsInValidRangeSpecified
        {
            // A pass-through to the chosen model, so its value follows whichever field is
            // selected.
            get { return OptionsModel.IsInValidRangeSpecified; }
            set
            {
                // Each Is...Specified setter writes the model and then notifies, whereas the
                // matching value setters, such as AboveCapValue, write without a notice.
                OptionsModel.IsInValidRangeSpecified = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("GriddingOptions_InValidRange")]
        [Category(ConditioningCategory)]
        public GriddingInValidRange InValidRange { get; set; }

        [PropertyId("GriddingOptions_IsAboveCapValueSpecified")]
        [Category(ConditioningCategory)]
        public bool IsAboveCapValueSpecified
        {
            get { return OptionsModel.IsAboveCapValueSpecified; }
            set
            {
                OptionsModel.IsAboveCapValueSpecified = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("GriddingOptions_AboveCapValue")]
        [Category(ConditioningCategory)]
        public double AboveCapValue
        {
            get { return OptionsModel.AboveCapValue; }
            // This raises no change notice, so a view bound to it sees an update only when it
            // reads the value again, for example after SelectedOptionsModelChanged.
            set { OptionsModel.AboveCapValue = value; }
        }

        [PropertyId("GriddingOptions_IsBelowCapValueSpecified")]
        [Category(ConditioningCategory)]
        public bool IsBelowCapValueSpecified
        {
            get { return OptionsModel.IsBelowCapValueSpecified; }
            set
            {
                OptionsModel.IsBelowCapValueSpecified = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("GriddingOptions_BelowCapValue")]
        [Category(ConditioningCategory)]
        public double BelowCapValue
        {
            get { return OptionsModel.BelowCapValue; }
            set { OptionsModel.BelowCapValue = value; }
        }

        [PropertyId("GriddingOptions_IsBackGroundConversionSpecified")]
        [Category(ConditioningCategory)]
        public bool IsBackGroundConversionSpecified
        {
            get { return OptionsModel.IsBackGroundConversionSpecified; }
            set
            {
                OptionsModel.IsBackGroundConversionSpecified = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("GriddingOptions_BackGroundConversionValue")]
        [Category(ConditioningCategory)]
        public double BackGroundConversionValue
        {
            get { return OptionsModel.BackGroundConversionValue; }
            set { OptionsModel.BackGroundConversionValue = value; }
        }

        [PropertyId("GriddingOptions_Clipping_RegionTypes")]
        [Category(ClippingCategory)]
        public KeyValueSelectorVm<int, string> ClipRegionTypesVm { get; private set; }

        [PropertyId("GriddingOptions_Clipping_ActionTypes")]
        [Category(ClippingCategory)]
        public KeyValueSelectorVm<string, int> ActionTypesVm { get; private set; }

        [PropertyId("GriddingOptions_Clipping_RectangleRegion")]
        [Category(ClippingCategory)]
        public RectangleRegionVm ClipRectangleRegionVm { get; set; }

        [PropertyId("GriddingOptions_Clipping_PolygonFile")]
        [Category(ClippingCategory)]
        public SelectorVM<string> PolygonTypesVm { get; set; }

        /// <summary>
        /// A plain auto property with no change notice, so it must be set before the view reads it.
        /// </summary>
        public bool IsLASFilteringApplicable { get; set; }

        [PropertyId("GriddingOptions_LasFilterRule_Id")]
        [Category(LasCategory)]
        public KeyValueSelectorVm<string, int> LasFilterRule { get; private set; }

        /// <summary>
        /// The LAS flags, band passes and counts below live on this view model rather than on a
        /// GriddingOptionsModel. Unlike the data conditioning, they are one set for all fields and
        /// do not change when another field is chosen.
        /// </summary>
        [PropertyId("GriddingOptions_Withheld_Id")]
        [Category(LasCategory)]
        public bool Withheld { get; set; }

        [PropertyId("GriddingOptions_Synthetic_Id")]
        [Category(LasCategory)]
        public bool Synthetic { get; set; }

        [PropertyId("GriddingOptions_ScanAngleBandPass_Id")]
        [Category(LasCategory)]
        public GriddingBandPass ScanAngleBandPass { get; private set; }

        [PropertyId("GriddingOptions_IntensityBandPass_Id")]
        [Category(LasCategory)]
        public GriddingBandPass IntensityBandPass { get; private set; }

        [PropertyId("GriddingOptions_ZBandPass_Id")]
        [Category(LasCategory)]
        public GriddingBandPass ZBandPass { get; private set; }

        [PropertyId("GriddingOptions_ClassNumbersList_Id")]
        [Category(LasCategory)]
        public GriddingInValidRange ClassfilterDetails { get; set; }

        [PropertyId("GriddingOptions_LasReturnFilterRule_Id")]
        [Category(LasCategory)]
        public KeyValueSelectorVm<string, int> LasReturnFilterRule { get; private set; }

        [PropertyId("GriddingOptions_ReturnNumbersList_Id")]
        [Category(LasCategory)]
        public GriddingInValidRange ReturnNumbersList { get; set; }

        [PropertyId("GriddingOptions_ReturnCount_Id")]
        [Category(LasCategory)]
        public int ReturnCount { get; set; }

        [PropertyId("GriddingOptions_ReturnSetCount_Id")]
        [Category(LasCategory)]
        public int ReturnSetCount { get; set; }

        [PropertyId("GriddingOptions_LasIntensityFilterRule_Id")]
        [Category(LasCategory)]
        public KeyValueSelectorVm<string, int> LasIntensityFilterRule { get; private set; }

        /// <summary>Gives every field the conditioning of the chosen one.</summary>
        public void ApplySameOptionsToAllBands()
        {
            // The chosen model is skipped by reference. For example, with fields A, B and C and B
            // chosen, A and C take B's conditioning and B is left untouched.
            foreach (var item in DataConditioningCollection.ItemSource)
            {
                if (item.Value != OptionsModel)
                {
                    // CopyFrom keeps each target's BandIndex and creates new line objects, so
                    // later edits to one field's lines do not show up in another's.
                    item.Value.CopyFrom(OptionsModel);
                }
            }
        }

        /// <summary>Offers the regions selected in the host and chooses them; none selected keeps the choice.</summary>
        public void SetPolygonFile()
        {
            // A null or empty table name leaves both the list and the current choice unchanged.
            var table = MiMapBasicUtility.SelectedRegionTable;
            if (!string.IsNullOrEmpty(table))
            {
                // The name is added only once, so choosing the same region table again does not
                // duplicate it in the list.
                if (!PolygonTypesVm.ItemSource.Contains(table))
                {
                    PolygonTypesVm.ItemSource.Add(table);
                }

                // Selecting the table also covers the case where it was already in the list but
                // not chosen.
                PolygonTypesVm.SelectedValue = table;
            }
        }

        /// <summary>
        /// Forwards a selector's PropertyChanged as a notice under propertyName, but only for
        /// SelectedValue. This way other property changes on the selectors do not reach listeners
        /// of this view model.
        /// </summary>
        private void Notify(PropertyChangedEventArgs e, string propertyName)
        {
            if (e.PropertyName == "SelectedValue")
            {
                NotifyPropertyChanged(propertyName);
            }
        }
    }
}
