// The filter tool: the rows that FilterCustomFilter shows for the chosen folder, filter and field
// type, and the kernels that a run hands to the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.Engine;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class FilterTests : IDisposable
    {
        /// <summary>
        /// The 1.5 value is what makes the field read as Continuous.
        /// </summary>
        private readonly string _grid = ToolTestData.WriteGrid("ncols 2\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1.5 2\n3 4\n");

        public void Dispose()
        {
            File.Delete(_grid);
        }

        /// <summary>
        /// A folder is chosen by matching the category's Value string to the enum member's name.
        /// </summary>
        private static void ChooseFolder(FilterViewModel vm, FilterFolderEnum folder)
        {
            vm.FilterCategory.SelectedValue = vm.FilterCategory.ItemSource.Single(c => c.Value == folder.ToString());
        }

        [Fact]
        public void TheRowsShownFollowTheChosenFolderAndFilter()
        {
            var vm = new FilterViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            Assert.Equal(Raster.ExtendedFieldType.Continuous, vm.SelectedFieldType);

            vm.FilterSubCategory.SelectedValue = vm.FilterSubCategory.ItemSource.OfType<CustomGaussianFilter>().Single();
            var shown = ToolTestData.ShownIds(vm, new FilterCustomFilter());
            Assert.Equal(FilterFolderEnum.Defined, vm.GetSelectedFilter().FolderType);
            // Assert.Subset takes the larger set first, so this requires all five Gaussian rows to
            // be among those shown.
            Assert.Subset(new HashSet<string>(shown), new HashSet<string> { "ID_Filter_SelectFilter", "ID_Filter_Rows", "ID_Filter_Columns", "ID_Filter_StdDev", "ID_Filter_UseStdDev" });
            Assert.Empty(shown.Intersect(new[] { "ID_FilterTool_Properties", "ID_Filter_MinimumRegionArea", "ID_Filter_SelectFilterString", "ID_FieldBandSelect" }));

            ChooseFolder(vm, FilterFolderEnum.User);
            shown = ToolTestData.ShownIds(vm, new FilterCustomFilter());
            Assert.Contains("ID_FilterTool_Properties", shown);
            Assert.Contains("ID_Filter_SelectFilter", shown);
            Assert.Empty(shown.Intersect(new[] { "ID_Filter_Rows", "ID_Filter_Columns", "ID_Filter_StdDev", "ID_Filter_UseStdDev" }));
        }

        [Fact]
        public void AFieldOfUnknownTypeIsFilteredByRegionOrByTheDefinedFilterNamed()
        {
            var vm = new FilterViewModel();
            // With no input selected, the field type stays Unknown.
            Assert.Equal(Raster.ExtendedFieldType.Unknown, vm.SelectedFieldType);

            ChooseFolder(vm, FilterFolderEnum.Post);
            var shown = ToolTestData.ShownIds(vm, new FilterCustomFilter());
            Assert.Contains("ID_Filter_MinimumRegionArea", shown);
            Assert.Empty(shown.Intersect(new[] { "ID_FilterTool_Properties", "ID_Filter_SelectFilter", "ID_Filter_SelectFilterString" }));

            ChooseFolder(vm, FilterFolderEnum.Defined);
            shown = ToolTestData.ShownIds(vm, new FilterCustomFilter());
            Assert.Contains("ID_Filter_SelectFilterString", shown);
            Assert.Empty(shown.Intersect(new[] { "ID_Filter_MinimumRegionArea", "ID_Filter_SelectFilter" }));
        }

        [Fact]
        public void TheRunGetsTheChosenKernelAndASizeBelowOneIsRefused()
        {
            var vm = new FilterViewModel();
            vm.InputFileUpload.SelectedValue = _grid;
            vm.FilterSubCategory.SelectedValue = vm.FilterSubCategory.ItemSource.OfType<CustomGaussianFilter>().Single();

            // Cell 4 is the centre of the default 3 by 3 kernel of 9 cells. The run is expected to
            // carry the edited weight there.
            vm.GetSelectedFilter().Cells[4].Weight = 3;
            vm.ProcessCommand.Execute(null);
            var weights = (double[])RasterProcessing.LastRun.Settings["Filter_Kernel"];
            Assert.Equal("Filter", RasterProcessing.LastRun.Tool);
            Assert.Equal(9, weights.Length);
            Assert.Equal(3, weights[4]);
            // The edge neighbour's weight must equal exp(-2) to 10 decimal places.
            Assert.Equal(Math.Exp(-2), weights[1], 10);

            vm.UseStdDev = true;
            vm.StdDev = 2;
            vm.Columns = 5;
            // With 3 rows and 5 columns there are 15 weights. Index 6 sits one column left of the
            // centre at index 7, so its distance is 1. With a standard deviation of 2,
            // exp(-d²/(2σ²)) gives exp(-1/8).
            Assert.Equal(15, vm.GetSelectedFilter().Weights.Length);
            Assert.Equal(Math.Exp(-1 / 8.0), vm.GetSelectedFilter().Weights[6], 10);

            // A row count of 0 is refused. The error blocks processing, and Rows keeps its
            // previous 3.
            vm.Rows = 0;
            Assert.True(vm.HasError);
            Assert.False(vm.ProcessCommand.CanExecute(null));
            Assert.Equal(3, vm.Rows);
        }
    }
}
