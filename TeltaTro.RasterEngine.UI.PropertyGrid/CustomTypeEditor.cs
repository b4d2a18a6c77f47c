/*
 * The property grid's editor registrations: a template for the properties whose value is of
 * ElementType, laid out by its PanelType, and a template for a whole category.
 */
using System;
using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// How the grid lays out a property shown by a CustomTypeEditor.
    /// </summary>
    public enum ItemDisplayPanelType
    {
        /// <summary>Label and editor side by side, the labels in one column.</summary>
        Default,
        /// <summary>Label, then the editor at its own width.</summary>
        Horizontal,
        Autosize,
        /// <summary>Label above the editor.</summary>
        Topdown,
        StandardColumnContent,
        /// <summary>The editor in an expander headed by the label.</summary>
        ExpandableList,
        /// <summary>A button beside the label opens the editor in a popup.</summary>
        FlyOut,
        /// <summary>The editor across the whole row, without a label.</summary>
        Dock,
        GridView,
        TabPanel,
        PointInspectItemList,
        Snapshot,
        Diamond,
        ValueInCategoryPanel,
        CustomPanel
    }

    public class CustomTypeEditor
    {
        public DataTemplate EditorTemplate { get; set; }

        public Type ElementType { get; set; }

        public ItemDisplayPanelType PanelType { get; set; }
    }

    /// <summary>
    /// Shows the category whose text is CategoryName through EditorTemplate, whose DataContext is
    /// the category item.
    /// </summary>
    public class CategoryEditor
    {
        public string CategoryName { get; set; }

        public DataTemplate EditorTemplate { get; set; }
    }
}
