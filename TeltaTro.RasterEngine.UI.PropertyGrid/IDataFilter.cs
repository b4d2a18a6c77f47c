/*
 * The property grid's filter contract: the grid hands every item it reads to its CustomFilter,
 * which hides it or makes it read-only through the event args.
 */
using System;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// A property as the filters see it.
    /// </summary>
    public interface IPropertyItem
    {
        /// <summary>The id from the property's PropertyIdAttribute.</summary>
        string PropertyId { get; }

        /// <summary>The CLR name of the property.</summary>
        string PropertyName { get; }

        /// <summary>The Strings text of the property's category.</summary>
        string PropertyCategory { get; }
    }

    public interface IDataFilter
    {
        void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args);
    }

    public class DataFilterEventArgs : EventArgs
    {
        public bool IsHidden { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
