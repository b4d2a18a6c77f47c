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
        private readonly string _grid = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".asc");

        public StatisticsTests()
        {
            File.WriteAllText(_grid, "ncols 3\nnrows 2\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -9999\n1 2 3\n4 -9999 6\n");
        }

        public void Dispose()
        {
            File.Delete(_grid);
        }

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
            Func<IEnumerable<string>> shownIds = () => PropertyItemReader.ReadCategories(vm, new StatisticsFilter(), null)
                .SelectMany(c => c.Children).Cast<PropertyDescriptorGridItem>().Select(i => i.PropertyId);

            Assert.DoesNotContain("ID_FieldBandSelect", shownIds());
            Assert.Contains("ID_Statistics_Calculate", shownIds());

            var second = new RasterFieldInfo { Name = "Field 2", BandInfo = new List<RasterBandInfo> { new RasterBandInfo { Name = "Band 1" } } };
            vm.GridFieldBandInfo.FieldList.Add(new FieldBandInfo(new RasterFieldViewModel(vm.SelectedRaster, 1, second)));
            Assert.Contains("ID_FieldBandSelect", shownIds());
        }

        [Fact]
        public void CalculatingGivesTheStatisticsAndHistogramOfTheChosenBand()
        {
            var vm = ChooseGrid(_grid);
            vm.HistogramVMData.BinCount.BinCount = 2;
            Assert.True(vm.CalculateStats.IsCalculateStatRequired);

            vm.Cal();

            Assert.False(vm.CalculateStats.IsCalculateStatRequired);
            var statistics = vm.PropertyGridData;
            Assert.Equal(5, statistics.Count);
            Assert.Equal(1, statistics.Minimum);
            Assert.Equal(6, statistics.Maximum);
            Assert.Equal(3.2, statistics.Mean, 10);
            Assert.Equal(Math.Sqrt(2.96), statistics.StandardDeviation, 10);
            var bins = vm.HistogramVMData.Histogram.Bins;
            Assert.Equal(new[] { 3.0, 2.0 }, bins.Select(b => b.DCount));
            Assert.Equal(new[] { 1.0, 3.5 }, bins.Select(b => b.Bottomvalue));
            Assert.Equal(new[] { 1.0, 6.0 }, new[] { vm.HistogramVMData.Limits.LowerValue, vm.HistogramVMData.Limits.UpperValue });

            vm.HistogramVMData.BinCount.BinCount = 5;
            Assert.Equal(5, vm.HistogramVMData.Histogram.Bins.Count);
        }

        [Fact]
        public void AnUnreadableFileIsReportedAndABinCountBelowOneIsRefused()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".asc");
            var vm = ChooseGrid(missing);
            var messages = new List<MessageUIEventArgs>();
            vm.RequestMessageDisplay += (s, e) => messages.Add((MessageUIEventArgs)e);

            vm.Cal();

            Assert.Equal(MessageBoxUIImage.Error, messages.Single().Image);
            Assert.Null(vm.PropertyGridData);

            var binCount = vm.HistogramVMData.BinCount;
            binCount.BinCount = 0;
            Assert.True(binCount.HasError);
            Assert.Equal(10, binCount.BinCount);
        }
    }
}
