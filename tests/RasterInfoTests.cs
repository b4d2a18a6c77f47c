// The raster information: RasterInfoCustomFilter and FieldInfoCustomFilter over the information
// read from a small grid, the band filter of the bands' editor with the grid's null value (shown for
// a grid that has one, hidden for one without), and the request for the class table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.UI.ViewModels;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class RasterInfoTests : IDisposable
    {
        private readonly string _grid = ToolTestData.WriteGrid(ToolTestData.SmallGrid);

        public void Dispose()
        {
            File.Delete(_grid);
        }

        [Fact]
        public void RasterInfoCustomFilterShowsTheGridsOneUncompressedField()
        {
            // Built from one grid path; with false as the second argument the input file row is
            // shown.
            var vm = new RasterInformationVM(new[] { _grid }, false, true);

            var shown = ToolTestData.ShownIds(vm, new RasterInfoCustomFilter());

            Assert.Contains("ID_InputFile", shown);
            Assert.Contains("ID_SingleField", shown);
            Assert.DoesNotContain("ID_MultipleField", shown);
            Assert.Contains("ID_RasterInfo_FieldName", shown);
            Assert.DoesNotContain("ID_CompressionType", shown);
            Assert.DoesNotContain("ID_CompressionLevel", shown);
            Assert.Contains("ID_RasterInfo_BandName", shown);
            Assert.DoesNotContain("ID_RasterInfo_ProjectionModes", shown);
            Assert.Equal(_grid, vm.SingleField.RasterInfo.FilePath);
            // The ASCII grid has a single field, at index 0, which is why only the single-field
            // rows appear.
            Assert.Equal(0, vm.SingleField.RasterFieldType.FieldIndex);
        }

        [Fact]
        public void RasterInfoCustomFilterHidesTheInputInThePopupAndShowsTheProjectionEditorOnRequest()
        {
            // With true as the second argument the input file row is hidden, and asking for the
            // coordinate system editor shows both projection mode rows.
            var vm = new RasterInformationVM(new[] { _grid }, true, true);
            vm.CurrentProjection.ShowCoordsysEditor = true;

            var shown = ToolTestData.ShownIds(vm, new RasterInfoCustomFilter());

            Assert.DoesNotContain("ID_InputFile", shown);
            Assert.Contains("ID_RasterInfo_ProjectionModes", shown);
            Assert.Contains("ID_RasterInfo_SubProjectionModes", shown);
        }

        [Fact]
        public void FieldInfoCustomFilterShowsTheCompressionOfACompressedFieldOnly()
        {
            var fields = new RasterInformationVM(new[] { _grid }, false, true).Fields;
            var info = IO.RasterInfo.GetRasterInfo(_grid);
            // The field info read from the grid is marked as Deflate-compressed and wrapped in its
            // own collection, so the same filter can be compared on a compressed and an
            // uncompressed field.
            info.FieldInfo[0].CompressionType = "Deflate";
            var compressed = new FieldInfoCollection { new FieldInfoVM(info, new RasterFieldViewModel(new RasterViewModel(_grid), 0, info.FieldInfo[0])) };

            var uncompressedIds = ToolTestData.ShownIds(fields, new FieldInfoCustomFilter());
            var compressedIds = ToolTestData.ShownIds(compressed, new FieldInfoCustomFilter());

            Assert.Contains("ID_RasterInfo_FieldItem", uncompressedIds);
            Assert.DoesNotContain("ID_CompressionType", uncompressedIds);
            Assert.DoesNotContain("ID_CompressionLevel", uncompressedIds);
            Assert.Contains("ID_CompressionType", compressedIds);
            Assert.Contains("ID_CompressionLevel", compressedIds);
        }

        [Fact]
        public void BandFilterHidesTheFlagsThatAreFalseAndShowsTheNullValue()
        {
            var withNoData = new RasterInformationVM(new[] { _grid }, false, true).SingleField.Bands;

            var shown = ToolTestData.ShownIds(withNoData, new BandInfoCustomFilter());
            // The null value row is nested one level below the categories' children, so two
            // SelectMany steps reach it.
            var nullValue = PropertyItemReader.ReadCategories(withNoData, new BandInfoCustomFilter(), null)
                .SelectMany(c => c.Children).SelectMany(i => i.Children).OfType<PropertyDescriptorGridItem>().Single(i => i.PropertyId == "Id_Info_NULLValue");

            Assert.Contains("ID_RasterInfo_BandName", shown);
            Assert.DoesNotContain("ID_DecimalRestricted", shown);
            Assert.DoesNotContain("ID_Clipped", shown);
            Assert.DoesNotContain("ID_IsTransformRequired", shown);
            // -9999 comes from the NODATA_value line of the grid header.
            Assert.Equal(-9999.0, nullValue.PropertyValue);
        }

        [Fact]
        public void BandFilterHidesTheNullValueOfAGridWithoutOne()
        {
            // The header has no NODATA_value line, so the grid has no null value and its row must
            // be hidden.
            var grid = ToolTestData.WriteGrid("ncols 2\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 10\n1 2\n");
            try
            {
                var withoutNoData = new RasterInformationVM(new[] { grid }, false, true).SingleField.Bands;

                var shown = ToolTestData.ShownIds(withoutNoData, new BandInfoCustomFilter());

                Assert.Contains("ID_RasterInfo_BandName", shown);
                Assert.DoesNotContain("Id_Info_NULLValue", shown);
            }
            finally
            {
                File.Delete(grid);
            }
        }

        [Fact]
        public void CheckingTheSingleFieldsClassTableAsksTheViewForIt()
        {
            var vm = new RasterInformationVM(new[] { _grid }, false, true);
            var changes = new List<string>();
            vm.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            vm.SingleField.ShowClassifiedTable = true;

            // Setting the flag on the single field must raise exactly one change on the
            // information view model, named ShowClassifiedTable, which is how the view is asked
            // for the class table.
            Assert.Equal(new[] { "ShowClassifiedTable" }, changes);
        }
    }
}
