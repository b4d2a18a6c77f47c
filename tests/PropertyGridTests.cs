// The property grid's model: items read from an object as the grid reads them, filtered by a
// BaseFilter-derived CustomFilter, and which of a tool's rows can be edited.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls.Processing;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using Xunit;

namespace TeltaTro.RasterEngine.UI.Controls.Tests
{
    public class PropertyGridTests
    {
        public class Region
        {
            [PropertyId("ID_Test_Rows")]
            public int Rows { get; set; }

            [PropertyId("ID_Test_Cols")]
            public int Cols { get { return 3; } }
        }

        public class Options
        {
            [PropertyId("ID_Test_UseMinArea")]
            [Category("Category_Test_Area")]
            public bool UseMinArea { get; set; }

            [PropertyId("ID_Test_MinArea")]
            [Category("Category_Test_Area")]
            public double MinArea { get; set; }

            [PropertyId("ID_Test_Region")]
            [Category("Category_Test_Region")]
            public Region Region { get; set; }

            /// <summary>
            /// NotShown has no PropertyId, and the first test expects no grid item for it.
            /// </summary>
            public string NotShown { get; set; }
        }

        private class OptionsFilter : BaseFilter
        {
            public override void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
            {
                // IsHidden is reset to false before the base filter runs, so the base filter's
                // decision comes first and the MinArea rule below can only override it.
                args.IsHidden = false;
                base.Filter(selectedObject, item, args);
                var options = selectedObject as Options;
                if (options != null && item.PropertyId.Equals("ID_Test_MinArea"))
                {
                    // MinArea is hidden while UseMinArea is false and shown once it is set.
                    args.IsHidden = !options.UseMinArea;
                }

                if (selectedObject is Region && item.PropertyName.Equals("Rows"))
                {
                    // Rows has a setter, so this rule is what makes it read-only in the grid.
                    args.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Flattens the item tree depth first, each item before its own children, which is the
        /// order the tests compare against.
        /// </summary>
        private static List<PropertyDescriptorGridItem> Items(IEnumerable<PropertyGridItem> items)
        {
            return items.OfType<PropertyDescriptorGridItem>().SelectMany(i => new[] { i }.Concat(Items(i.Children))).ToList();
        }

        [Fact]
        public void HiddenItemIsLeftOutAndTheOthersKeepTheirIds()
        {
            var options = new Options { Region = new Region() };

            var categories = PropertyItemReader.ReadCategories(options, new OptionsFilter(), null);
            var items = Items(categories.SelectMany(c => c.Children));

            // MinArea is hidden because UseMinArea starts false; the Region item is followed by
            // its nested Rows and Cols.
            Assert.Equal(new[] { "ID_Test_UseMinArea", "ID_Test_Region", "ID_Test_Rows", "ID_Test_Cols" }, items.Select(i => i.PropertyId));
            Assert.Equal(new[] { "UseMinArea", "Region", "Rows", "Cols" }, items.Select(i => i.PropertyName));

            options.UseMinArea = true;
            // The items are read again from scratch after the flag changes, because the filter is
            // applied when items are read.
            items = Items(PropertyItemReader.ReadCategories(options, new OptionsFilter(), null).SelectMany(c => c.Children));
            Assert.Contains("ID_Test_MinArea", items.Select(i => i.PropertyId));
        }

        [Fact]
        public void CategoriesFollowTheSuggestedOrderAndNestedItemsKeepParentAndReadOnly()
        {
            var options = new Options { Region = new Region() };

            // The suggested order puts Category_Test_Region first, ahead of the order the
            // categories would otherwise have.
            var categories = PropertyItemReader.ReadCategories(options, new OptionsFilter(), new[] { "Category_Test_Region" });

            Assert.Equal(new[] { "Category_Test_Region", "Category_Test_Area" }, categories.Select(c => c.PropertyLabel));
            var region = (PropertyDescriptorGridItem)categories[0].Children.Single();
            Assert.Same(options.Region, region.PropertyValue);
            Assert.All(region.Children.Cast<PropertyDescriptorGridItem>(), i => Assert.Same(region, i.ParentItem));
            // Both nested items are read-only, Rows by the filter and Cols by having no setter,
            // while their parent Region stays editable.
            Assert.Equal(new[] { true, true }, region.Children.Select(i => i.IsReadOnly));
            Assert.False(region.IsReadOnly);
        }

        [Fact]
        public void AToolsEditorObjectsWithoutASetterAreEditableRows()
        {
            var vm = new ClipViewModel();
            // The rectangle region type is chosen so that ClipFilter shows the rectangle region
            // row.
            vm.ClipRegionTypesVm.SelectedValue = vm.ClipRegionTypesVm.ItemSource.Single(t => t.Key == "Clip_Rect");

            var rows = PropertyItemReader.ReadCategories(vm, new ClipFilter(), null).SelectMany(c => c.Children).Cast<PropertyDescriptorGridItem>().ToList();

            Assert.Equal(new[] { "ID_Clip_RegionType", "ID_ClipRectangleRegion", "ID_OutputFile", "ID_OutputSettings" }, rows.Select(i => i.PropertyId));
            // Editor objects such as the region and the output settings have no setter, yet every
            // row must stay editable.
            Assert.All(rows, i => Assert.False(i.IsReadOnly));
        }
    }
}
