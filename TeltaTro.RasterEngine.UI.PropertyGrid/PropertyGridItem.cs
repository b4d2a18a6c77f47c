/*
 * The property grid's items, free of WPF types: a category (a PropertyGridItem whose Children are
 * its properties) and a property (a PropertyDescriptorGridItem, read through its descriptor, whose
 * Children are the properties of its value when that value has shown properties of its own).
 * Editor templates get the item as their DataContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class PropertyGridItem : INotifyPropertyChanged
    {
        private bool _hasError;

        public PropertyGridItem(object instance, string propertyLabel, string propertyName)
        {
            Instance = instance;
            PropertyLabel = propertyLabel;
            PropertyName = propertyName;
            Children = new List<PropertyGridItem>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The object whose property the item shows (the selected object for a category).</summary>
        public object Instance { get; private set; }

        /// <summary>The Strings key of the label: a property's id, a category's key.</summary>
        public string PropertyLabel { get; private set; }

        public string PropertyName { get; private set; }

        /// <summary>The label shown: the Strings text under PropertyLabel, else PropertyName.</summary>
        public string DisplayName
        {
            get { return Strings.ResourceManager.GetString(PropertyLabel) ?? PropertyName; }
        }

        public virtual object PropertyValue
        {
            get { return null; }
        }

        public virtual Type PropertyType
        {
            get { return null; }
        }

        public List<PropertyGridItem> Children { get; private set; }

        public bool IsExpandedByDefault { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>Set by an editor's validation; the grid's HasError follows it.</summary>
        public bool HasError
        {
            get { return _hasError; }
            set
            {
                _hasError = value;
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("HasError"));
                }
            }
        }
    }

    public class PropertyDescriptorGridItem : PropertyGridItem, IPropertyItem
    {
        public PropertyDescriptorGridItem(object instance, PropertyDescriptor descriptor, string propertyId, PropertyGridItem parentItem)
            : base(instance, propertyId, descriptor.Name)
        {
            Descriptor = descriptor;
            ParentItem = parentItem;
        }

        internal PropertyDescriptor Descriptor { get; private set; }

        /// <summary>The item whose value holds this property; null at the top level.</summary>
        public PropertyGridItem ParentItem { get; private set; }

        public string PropertyId
        {
            get { return PropertyLabel; }
        }

        public string PropertyCategory
        {
            get { return Strings.ResourceManager.GetString(Descriptor.Category) ?? Descriptor.Category; }
        }

        public override object PropertyValue
        {
            get { return Descriptor.GetValue(Instance); }
        }

        public override Type PropertyType
        {
            get { return Descriptor.PropertyType; }
        }

        internal string Description
        {
            get
            {
                var key = Descriptor.Description;
                return string.IsNullOrEmpty(key) ? null : Strings.ResourceManager.GetString(key) ?? key;
            }
        }
    }
}
