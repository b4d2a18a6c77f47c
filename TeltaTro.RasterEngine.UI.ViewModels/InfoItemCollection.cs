/*
 * A collection that the property grid shows item by item: each item is a property of the
 * collection, labelled with the item's name, under the item id and category the collection gives
 * (the raster information's fields and bands). The item id has no text in Strings, so that the
 * grid labels each item with its name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    /// <summary>
    /// Each item of the collection becomes a read-only property of it whenever the property grid
    /// asks for its properties. NameOf gives the property's name and the item is its value. Every
    /// item carries the same two attributes, the id and category given to the constructor. The
    /// other members of ICustomTypeDescriptor pass through to TypeDescriptor and describe the
    /// collection as an ordinary object. The property list is rebuilt on each request, so it
    /// follows the current contents, and an empty collection shows no properties.
    /// </summary>
    public abstract class InfoItemCollection<T> : ObservableCollection<T>, ICustomTypeDescriptor
    {
        private readonly string _itemPropertyId;
        private readonly string _itemCategory;

        /// <summary>
        /// Each subclass fixes the id and category once, and they apply to every item's property
        /// alike.
        /// </summary>
        protected InfoItemCollection(string itemPropertyId, string itemCategory)
        {
            _itemPropertyId = itemPropertyId;
            _itemCategory = itemCategory;
        }

        /// <summary>
        /// It is called once for each item on every request, and its result becomes the label the
        /// grid shows for that item.
        /// </summary>
        protected abstract string NameOf(T item);

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // The overload without a filter goes through the filtered one, so both give the same
            // list.
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        /// <summary>
        /// The attributes argument filters nothing: every item yields a descriptor, in the
        /// collection's order. One attribute array is shared by all of them.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            var attributesOfItems = new Attribute[] { new PropertyIdAttribute(_itemPropertyId), new CategoryAttribute(_itemCategory) };
            return new PropertyDescriptorCollection(this.Select(item => (PropertyDescriptor)new ItemDescriptor(NameOf(item), item, attributesOfItems)).ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Passing true makes TypeDescriptor describe the collection by its type, without
            // calling back into this implementation and looping.
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            // Null means the grid has no property to select first.
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // The owner matters little here, because ItemDescriptor returns its own item whatever
            // component it is given.
            return this;
        }

        /// <summary>An item of the collection as a read-only property.</summary>
        private sealed class ItemDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// The item is captured when the properties are built; later changes to the collection
            /// show only after the grid asks again.
            /// </summary>
            private readonly T _item;

            public ItemDescriptor(string name, T item, Attribute[] attributes)
                : base(name, attributes)
            {
                _item = item;
            }

            public override Type ComponentType
            {
                get { return typeof(InfoItemCollection<T>); }
            }

            /// <summary>
            /// Together with CanResetValue returning false and the empty SetValue and ResetValue,
            /// this keeps every item from being edited through the grid.
            /// </summary>
            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return typeof(T); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                return _item;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
