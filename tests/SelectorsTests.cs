// The raster, field and band selectors: the fields and bands a selected raster offers, what an
// unreadable file leaves, and the checked items that a multiple choice keeps.
using System;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.ViewModels;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    /// <summary>
    /// Each test gets its own two temp files, deleted again in Dispose.
    /// </summary>
    public class SelectorsTests : IDisposable
    {
        private readonly string _grid = ToolTestData.WriteGrid(ToolTestData.SmallGrid);
        /// <summary>
        /// This is a zero-length .asc file, which the tests below expect to yield an invalid raster
        /// with no fields.
        /// </summary>
        private readonly string _empty = ToolTestData.WriteGrid(string.Empty);

        public void Dispose()
        {
            File.Delete(_grid);
            File.Delete(_empty);
        }

        [Fact]
        public void SelectingAGridOffersItsFieldAndBandAndChoosesThem()
        {
            // Each selector gets its own RasterViewModel over the same grid, so each checks its
            // choice independently.
            var single = new SingleFieldBandSelectorVm { SelectedRasterVm = new RasterViewModel(_grid) };
            var popup = new FieldBandInfoListSingleSelectVm { SelectedRasterVm = new RasterViewModel(_grid) };

            Assert.True(single.SelectedRasterVm.IsValid);
            Assert.Equal(_grid, single.SelectedRasterVm.FileName);
            // SmallGrid yields exactly one field holding exactly one band; Single throws if there
            // are none or several.
            var field = single.SelectedRasterVm.FieldList.Single();
            Assert.Equal("Field 1", field.FieldName);
            Assert.Equal(RasterFieldType.BytePixelField, field.FieldType);
            Assert.Same(single.SelectedRasterVm, field.Parent);
            var band = field.BandList.Single();
            Assert.Equal("Band 1", band.Name);
            // The only field and its only band come out selected without any explicit choice.
            Assert.True(field.IsSelected && band.IsSelected);
            // With a single field and band, AllSingleEnabled reads "Single" and the selector is
            // not visible.
            Assert.Equal("Single", single.AllSingleEnabled);
            Assert.False(single.IsVisible);

            Assert.Equal("Field 1", popup.SelectedField);
            Assert.Equal(0, popup.SelectedFieldVm.SelectedItemIndex);
            // SelectedBandIndex is cast to int so it can index BandInfos.
            Assert.Equal("Band 1", popup.SelectedFieldVm.BandInfos[(int)popup.SelectedBandIndex].Name);
        }

        [Fact]
        public void AnEmptyFileOffersNothingAndClearsTheFormerChoice()
        {
            var single = new SingleFieldBandSelectorVm { SelectedRasterVm = new RasterViewModel(_grid) };
            var popup = new FieldBandInfoListSingleSelectVm { SelectedRasterVm = new RasterViewModel(_grid) };

            // Replacing the raster with the empty file clears the former field and band in both
            // selectors.
            single.SelectedRasterVm = new RasterViewModel(_empty);
            popup.SelectedRasterVm = new RasterViewModel(_empty);

            Assert.False(single.SelectedRasterVm.IsValid);
            Assert.Empty(single.SelectedRasterVm.FieldList);
            Assert.Equal(string.Empty, single.AllSingleEnabled);
            Assert.False(single.IsVisible);
            Assert.Empty(popup.FieldList);
            Assert.Null(popup.SelectedField);
            Assert.Null(popup.SelectedFieldVm);
        }

        [Fact]
        public void AMultipleChoiceKeepsTheRastersWithACheckedBand()
        {
            var selector = new RasterFieldBandSelectVm();
            var first = new RasterViewModel(_grid);
            var second = new RasterViewModel(_grid);
            selector.RasterList.Add(first);
            selector.RasterList.Add(second);
            var band = first.FieldList[0].BandList[0];

            // The first raster is added with its band and the second with a null field and band;
            // after the first is removed again, only the second remains selected, and the first
            // raster, its field and its band are all unchecked.
            selector.AddSelectedRaster(first, band.Parent, band);
            selector.AddSelectedRaster(second, null, null);
            selector.RemoveSelectedRaster(first, band.Parent, band);

            Assert.Equal(new[] { second }, selector.SelectedRasters);
            Assert.False(first.IsSelected || first.FieldList[0].IsSelected || band.IsSelected);
            Assert.True(second.IsSelected);
        }
    }
}
