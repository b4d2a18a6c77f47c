// The cross section: its options' filter, and the profile and line of sight read along a line.
using System.IO;
using System.Linq;
using System.Windows;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.ChartControl;
using TeltaTro.RasterEngine.UI.ViewModels;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class CrossSectionTests
    {
        /// <summary>
        /// Turning on the line-of-sight options hides the sample count and puts a switch in its
        /// place. The count of 7 set meanwhile is replaced by OriginalSampleCount, and the count
        /// returns once SpecifySampleCount is on.
        /// </summary>
        [Fact]
        public void CrossSectionOptionFilterOffersTheSampleCountAsTheLineOfSightAllows()
        {
            var options = new CrossSectionOptionsViewModel();

            var ids = ToolTestData.ShownIds(options, new CrossSectionOptionFilter());
            Assert.DoesNotContain("ID_CrossSection_SpecifySampleCount", ids);
            Assert.Contains("ID_CrossSection_SampleCount", ids);

            options.DisplayLineOfSightOptions = true;
            options.SampleCount = 7;
            ids = ToolTestData.ShownIds(options, new CrossSectionOptionFilter());
            Assert.Contains("ID_CrossSection_SpecifySampleCount", ids);
            Assert.DoesNotContain("ID_CrossSection_SampleCount", ids);
            Assert.Equal(options.OriginalSampleCount, options.SampleCount);

            options.SpecifySampleCount = true;
            Assert.Contains("ID_CrossSection_SampleCount", ToolTestData.ShownIds(options, new CrossSectionOptionFilter()));
        }

        [Fact]
        public void AProfileReadsTheValuesAlongItsLineAndTheLineOfSightFromItsStart()
        {
            // One row of five cells at cell size 10 spans x 0 to 50 and y 0 to 10. The file has no
            // NODATA line.
            var input = ToolTestData.WriteGrid("ncols 5\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 10\n10 20 5 15 60\n");
            try
            {
                var vm = new ProfilingBaseVM { Options = new CrossSectionOptionsViewModel { SampleCount = 5 } };
                // Five samples from x 5 to 45 along y 5 land on the centres of the five cells, so
                // the profile reads 10, 20, 5, 15 and 60.
                var line = new[] { new Point(5, 5), new Point(45, 5) };

                vm.AddProfile(input, line);

                var series = vm.DataSeriesCollection.OfType<DataSeries>().Single(s => !(s is NullDataSeries));
                Assert.True(series.IsSelected);
                Assert.Equal(new[] { 10.0, 20, 5, 15, 60 }, series.Points.Select(p => p.Y));
                Assert.Null(vm.DisplayExceptionMessage);

                vm.LineOfSightApplicable = true;
                var sight = series.Points.Select(p => (LineOfSightPoint)p.Data).ToList();
                // Sight runs from the first point at 10. Through the second point at 20 the line
                // rises 10 per step, so it needs 30 at the third point and 40 at the fourth, which
                // lie 25 below. That gives the offsets of 25. The fifth point at 60 is above the
                // 50 required.
                Assert.Equal(new[] { true, true, false, false, true }, sight.Select(p => p.Visible));
                Assert.Equal(new[] { 0.0, 0, 25, 25, 0 }, sight.Select(p => p.OffsetRequired));

                // The line along y 50 lies outside the grid's y range of 0 to 10. A second series
                // is still added and selected, and an exception message is expected.
                vm.AddProfile(input, new[] { new Point(5, 50), new Point(45, 50) });
                Assert.Equal(2, vm.DataSeriesCollection.Count);
                Assert.Same(vm.DataSeriesCollection[1], vm.SelectedSeries);
                Assert.NotNull(vm.DisplayExceptionMessage);

                vm.ProfilesLocked = true;
                vm.AddProfile(input, line);
                // With ProfilesLocked set, adding a profile gives a third entry alongside the
                // earlier series.
                Assert.Equal(3, vm.DataSeriesCollection.Count);
            }
            finally
            {
                File.Delete(input);
            }
        }
    }
}
