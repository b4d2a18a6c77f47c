/*
 * The attribute that puts a view-model property into the PropertyGrid. Convention: a public
 * property is shown when it carries [PropertyId("ID_...")]; the id is the item's PropertyId, which
 * the filters test, and the Strings key of its label (the CLR name when Strings has no such key).
 * [System.ComponentModel.Category("Category_...")] names its category by a Strings key: that key is
 * the category's PropertyLabel and its text the item's PropertyCategory (no attribute: "Misc").
 * An optional [System.ComponentModel.Description("...")] Strings key gives the label's tooltip and
 * description. An object-valued property whose value has such properties of its own is shown
 * with them as its children. Properties without [PropertyId] are not shown.
 */
using System;

namespace TeltaTro.RasterEngine.UI.Controls
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyIdAttribute : Attribute
    {
        public PropertyIdAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
