/*
 * Property grid filter that hides the compression rows when a field's compression type is none,
 * compared case-insensitively.
 */
using System;
using System.Windows;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
   public  class FieldInfoCustomFilter : IDataFilter
    {
        public FieldInfoCustomFilter()
        { 
        }

        public void Filter(object selectedObject, IPropertyItem item, DataFilterEventArgs args)
        {
            // Every item starts out visible, so only the two compression properties below can end
            // up hidden.
            args.IsHidden = false;

            if (item.PropertyId.Equals("ID_CompressionType"))
            {
                PropertyDescriptorGridItem gridItem = item as PropertyDescriptorGridItem;
                // The compression type row hides itself when its own value reads none.
                if (gridItem != null && gridItem.PropertyValue.ToString().ToUpper().Equals("NONE"))
                {
                    args.IsHidden = true;
                }
            }

            if (item.PropertyId.Equals("ID_CompressionLevel"))
            {
                PropertyDescriptorGridItem gridItem = item as PropertyDescriptorGridItem;
                if (gridItem != null)
                {
                    // The level row reads the type from its parent item, which must hold a
                    // FieldInfoVM; the hard casts throw for any other parent.
                    PropertyDescriptorGridItem parentItem = (PropertyDescriptorGridItem)gridItem.ParentItem;
                    if (parentItem != null)
                    {
                        FieldInfoVM fieldInfoVM = (FieldInfoVM) parentItem.PropertyValue;
                        if (fieldInfoVM.CompressionType.ToUpper().Equals("NONE"))
                        {
                            args.IsHidden = true;
                        }
                    }
                }
            }
        }
    }
}
