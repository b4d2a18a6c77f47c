/*
 * The filter tool: the filter folders (FilterCategory, shown by name, valued by the folder's
 * FilterFolderEnum name) and the filters of the chosen folder (FilterSubCategory). The chosen
 * filter (GetSelectedFilter) gives the kernel that the engine run convolves the input's chosen
 * field band with: its size (Rows, Columns, at least 1), for the Gaussian filter its standard
 * deviation, and for a custom filter its weights (Kernel). A classified input (SelectedFieldType
 * Unknown) is filtered by region instead: the post-processing folder removes the regions smaller
 * than MinimumRegionArea. A new folder raises FilterSubCategory, a new filter InValidate, a new
 * input SelectedFieldType, so the view reads the grid again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    /// <summary>
    /// The folders that filters are sorted into; each name is both the value of a FilterCategory
    /// entry and, after "Filter_Folder_", the key of that folder's display text in the resources.
    /// </summary>
    public enum FilterFolderEnum
    {
        Defined,
        ImageCorrection,
        Pre,
        Post,
        User
    }

    public class FilterViewModel : ViewModelBase
    {
        private const string Category = "Category_Filter";
        /// <summary>
        /// The six filters, built once; folder changes only re-list these same objects, so a size
        /// or weight edited on one is kept after switching folders and back.
        /// </summary>
        private readonly List<FilterkernelVM> _filters;
        private double _minimumRegionArea;

        public FilterViewModel()
        {
            SinglefieldBandSelector = new SingleFieldBandSelectorVm();
            // Only the Gaussian entry is a CustomGaussianFilter, so UseStdDev and StdDev act only
            // while it is the chosen filter.
            _filters = new List<FilterkernelVM>
            {
                new FilterkernelVM(Strings.Filter_Average, FilterFolderEnum.Defined),
                new CustomGaussianFilter(Strings.Filter_Gaussian, FilterFolderEnum.Defined),
                new FilterkernelVM(Strings.Filter_Median, FilterFolderEnum.ImageCorrection),
                new FilterkernelVM(Strings.Filter_Smooth, FilterFolderEnum.Pre),
                new FilterkernelVM(Strings.Filter_Majority, FilterFolderEnum.Post),
                new FilterkernelVM(Strings.Filter_Custom, FilterFolderEnum.User)
            };
            FilterCategory = new KeyValueSelectorVm<string, string>();
            FilterSubCategory = new SelectorVM<FilterkernelVM>();
            // Rebuilds the filter list whenever the folder changes, matching each filter's folder
            // name to the chosen value, then picks the first filter of that folder; every folder
            // has at least one filter in the list, so index 0 exists.
            FilterCategory.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    FilterSubCategory.ItemSource.Clear();
                    foreach (var filter in _filters.Where(f => f.FolderType.ToString() == FilterCategory.SelectedValue.Value))
                    {
                        FilterSubCategory.ItemSource.Add(filter);
                    }

                    FilterSubCategory.SelectedIndex = 0;
                    NotifyPropertyChanged("FilterSubCategory");
                }
            };
            FilterSubCategory.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedValue")
                {
                    // Rows, Columns, Kernel and the Gaussian options all read through the chosen
                    // filter, so one "InValidate" notice makes the view read them all again.
                    NotifyPropertyChanged("InValidate");
                }
            };
            // Enum.GetValues yields the folders in declaration order, so the list runs Defined,
            // ImageCorrection, Pre, Post, User.
            foreach (FilterFolderEnum folder in Enum.GetValues(typeof(FilterFolderEnum)))
            {
                FilterCategory.AddValue(new KeyValuePair<string, string>(Strings.ResourceManager.GetString("Filter_Folder_" + folder), folder.ToString()));
            }

            // Set only after both handlers are attached, so any change notice it raises fills
            // FilterSubCategory, here with Average and Gaussian.
            FilterCategory.SelectedIndex = 0;
            InputFileSelectionChanged += (sender, e) =>
            {
                // The selected field depends on the new raster, so SelectedFieldType is announced
                // for the view to read again.
                SinglefieldBandSelector.SelectedRasterVm = new RasterViewModel(e.Value);
                NotifyPropertyChanged("SelectedFieldType");
            };
        }

        [PropertyId("ID_InputFile")]
        [Category(Category)]
        public SelectorFileUploadVM RecentInputFileUpload
        {
            get { return InputFileUpload; }
        }

        [PropertyId("ID_FieldBandSelect")]
        [Category(Category)]
        public SingleFieldBandSelectorVm SinglefieldBandSelector { get; private set; }

        [PropertyId("ID_Filter_Category")]
        [Category(Category)]
        public KeyValueSelectorVm<string, string> FilterCategory { get; private set; }

        [PropertyId("ID_Filter_SelectFilter")]
        [Category(Category)]
        public SelectorVM<FilterkernelVM> FilterSubCategory { get; private set; }

        [PropertyId("ID_Filter_SelectFilterString")]
        [Category(Category)]
        public string SelectedFilterName
        {
            // GetSelectedFilter returns null while no filter is chosen, which gives a null name
            // here.
            get { return GetSelectedFilter() == null ? null : GetSelectedFilter().Name; }
        }

        [PropertyId("ID_Filter_Rows")]
        [Category(Category)]
        public int Rows
        {
            // Reads 0 with no filter chosen; writes go through SetSize, which checks the value
            // first.
            get { return GetSelectedFilter() == null ? 0 : GetSelectedFilter().Rows; }
            set { SetSize(value, true); }
        }

        [PropertyId("ID_Filter_Columns")]
        [Category(Category)]
        public int Columns
        {
            get { return GetSelectedFilter() == null ? 0 : GetSelectedFilter().Columns; }
            set { SetSize(value, false); }
        }

        [PropertyId("ID_Filter_UseStdDev")]
        [Category(Category)]
        public bool UseStdDev
        {
            // Reads false when the chosen filter is not the Gaussian one; the setter then does
            // nothing and raises no notice.
            get { return Gaussian != null && Gaussian.UseStdDev; }
            set
            {
                if (Gaussian != null)
                {
                    Gaussian.UseStdDev = value;
                    NotifyPropertyChanged();
                }
            }
        }

        [PropertyId("ID_Filter_StdDev")]
        [Category(Category)]
        public double StdDev
        {
            get { return Gaussian == null ? 0 : Gaussian.StdDev; }
            set
            {
                if (Gaussian != null)
                {
                    // The Gaussian filter recomputes its weights on this assignment, so Kernel
                    // shows the new values straight away.
                    Gaussian.StdDev = value;
                    NotifyPropertyChanged();
                }
            }
        }

        [PropertyId("ID_FilterTool_Properties")]
        [Category(Category)]
        public FilterkernelVM Kernel
        {
            // The chosen filter object itself, so the property grid edits the very kernel that
            // AddSettings reads.
            get { return GetSelectedFilter(); }
        }

        [PropertyId("ID_Filter_MinimumRegionArea")]
        [Category(Category)]
        public double MinimumRegionArea
        {
            get { return _minimumRegionArea; }
            set
            {
                _minimumRegionArea = value;
                NotifyPropertyChanged();
            }
        }

        [PropertyId("ID_OutputFile")]
        [Category(Category)]
        public SelectorFileUploadVM RecentOutputFileUpload
        {
            get { return OutputFileUpload; }
        }

        [PropertyId("ID_OutputSettings")]
        [Category(Category)]
        public OutputSetting RasterOutputSettings
        {
            get { return OutputSettings; }
        }

        public Raster.ExtendedFieldType SelectedFieldType
        {
            get
            {
                // Takes the first field marked selected; no raster, no selected field or a
                // classified field all give Unknown, and any other field type gives Continuous.
                var field = SinglefieldBandSelector.SelectedRasterVm == null ? null : SinglefieldBandSelector.SelectedRasterVm.FieldList.FirstOrDefault(f => f.IsSelected);
                return field == null || field.FieldType == RasterFieldType.Classified ? Raster.ExtendedFieldType.Unknown : Raster.ExtendedFieldType.Continuous;
            }
        }

        protected override string ToolName
        {
            get { return "Filter"; }
        }

        private CustomGaussianFilter Gaussian
        {
            // Null unless the chosen filter is the Gaussian one, which is how the two properties
            // above tell whether they apply.
            get { return GetSelectedFilter() as CustomGaussianFilter; }
        }

        public FilterkernelVM GetSelectedFilter()
        {
            return FilterSubCategory.SelectedValue;
        }

        protected override void AddSettings(IDictionary<string, object> settings)
        {
            // Only the name and the weights are written; with no filter chosen neither key is set.
            var filter = GetSelectedFilter();
            if (filter != null)
            {
                settings["Filter_Name"] = filter.Name;
                settings["Filter_Kernel"] = filter.Weights;
            }
        }

        /// <summary>A size below 1 is refused as a validation error and leaves the kernel as it is.</summary>
        private void SetSize(int value, bool rows)
        {
            // The same name keys the validation error and the change notice, so an error shows on
            // the field that was edited.
            var name = rows ? "Rows" : "Columns";
            if (value < 1)
            {
                // For example Rows = 0 records an error on "Rows" and returns, so the filter keeps
                // its old row count and no notice is raised.
                AddValidationError(name, Strings.Filter_Size_Invalid);
                return;
            }

            // A valid size clears any earlier error on this field, even when no filter is chosen.
            RemoveValidationError(name);
            var filter = GetSelectedFilter();
            if (filter != null)
            {
                if (rows)
                {
                    // For example Rows = 3 with the Average filter chosen sets its row count to 3;
                    // the error on "Rows" has already been cleared.
                    filter.Rows = value;
                }
                else
                {
                    filter.Columns = value;
                }
            }

            // Raised even when no filter is chosen, so the view re-reads the field and shows 0.
            NotifyPropertyChanged(name);
        }
    }
}
