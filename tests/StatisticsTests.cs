// The statistics tool: the field band choice that StatisticsFilter shows, the statistics and
// histogram computed for the chosen band, and what a bad file or bin count leaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.ViewModels;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class StatisticsTests : IDisposable
    {
        private readonly string _grid = ToolTestData.WriteGrid(ToolTestData.SmallGrid);

        public void Dispose()
        {
            File.Delete(_grid);
        }

        /// <summary>
        /// Builds a fresh view model whose raster selector holds a RasterViewModel over the path;
        /// the path is not checked here, so a missing file can be chosen too.
        /// </summary>
        private StatisticsViewModel ChooseGrid(string path)
        {
            var vm = new StatisticsViewModel();
            vm.RasterInputSelector.SelectedRaster = new RasterViewModel(path);
            return vm;
        }

        [Fact]
        public void TheFieldBandChoiceIsShownOnlyWhenTheRasterOffersOne()
        {
            var vm = ChooseGrid(_grid);
            Assert.DoesNotContain("ID_FieldBandSelect", ToolTestData.ShownIds(vm, new StatisticsFilter()));
            Assert.Contains("ID_Statistics_Calculate", ToolTestData.ShownIds(vm, new StatisticsFilter()));

            // A second field with one band is added at index 1; once the list holds two fields,
            // the field band choice is expected to show.
            var second = new RasterFieldInfo { Name = "Field 2", BandInfo = new List<RasterBandInfo> { new RasterBandInfo { Name = "Band 1" } } };
            vm.GridFieldBandInfo.FieldList.Add(new FieldBandInfo(new RasterFieldViewModel(vm.SelectedRaster, 1, second)));
            Assert.Contains("ID_FieldBandSelect", ToolTestData.ShownIds(vm, new StatisticsFilter()));
        }

        [Fact]
        public void CalculatingGivesTheStatisticsAndHistogramOfTheChosenBand()
        {
            var vm = ChooseGrid(_grid);
            // The bin count is set before calculating, and statistics count as required until Cal
            // runs.
            vm.HistogramVMData.BinCount.BinCount = 2;
            Assert.True(vm.CalculateStats.IsCalculateStatRequired);

            vm.Cal();

            Assert.False(vm.CalculateStats.IsCalculateStatRequired);
            var statistics = vm.PropertyGridData;
            // SmallGrid's cells without null are 1, 2, 3, 4 and 6: count 5, minimum 1, maximum 6,
            // mean 16 / 5 = 3.2, and the squared deviations 4.84 + 1.44 + 0.04 + 0.64 + 7.84 =
            // 14.8 divided by 5 give the variance 2.96.
            Assert.Equal(5, statistics.Count);
            Assert.Equal(1, statistics.Minimum);
            Assert.Equal(6, statistics.Maximum);
            Assert.Equal(3.2, statistics.Mean, 10);
            Assert.Equal(Math.Sqrt(2.96), statistics.StandardDeviation, 10);
            var bins = vm.HistogramVMData.Histogram.Bins;
            // Two bins over 1 to 6 are each 2.5 wide, starting at 1 and 3.5; the values 1, 2 and 3
            // fall in the first and 4 and 6 in the second.
            Assert.Equal(new[] { 3.0, 2.0 }, bins.Select(b => b.DCount));
            Assert.Equal(new[] { 1.0, 3.5 }, bins.Select(b => b.Bottomvalue));
            Assert.Equal(new[] { 1.0, 6.0 }, new[] { vm.HistogramVMData.Limits.LowerValue, vm.HistogramVMData.Limits.UpperValue });

            // Changing the bin count after a calculation rebuilds the histogram with 5 bins
            // without another call to Cal.
            vm.HistogramVMData.BinCount.BinCount = 5;
            Assert.Equal(5, vm.HistogramVMData.Histogram.Bins.Count);
        }

        [Fact]
        public void AnUnreadableFileIsReportedAndABinCountBelowOneIsRefused()
        {
            // The missing path gives a raster that cannot be read.
            var vm = ChooseGrid(_grid + ".missing");
            var messages = new List<MessageUIEventArgs>();
            vm.RequestMessageDisplay += (s, e) => messages.Add((MessageUIEventArgs)e);

            vm.Cal();

            // Cal is expected to raise exactly one message, with the error image, and to leave no
            // statistics.
            Assert.Equal(MessageBoxUIImage.Error, messages.Single().Image);
            Assert.Null(vm.PropertyGridData);

            var binCount = vm.HistogramVMData.BinCount;
            // A bin count of 0 is refused: HasError is set and BinCount reads back as 10, not 0.
            binCount.BinCount = 0;
            Assert.True(binCount.HasError);
            Assert.Equal(10, binCount.BinCount);
        }
    }
}
