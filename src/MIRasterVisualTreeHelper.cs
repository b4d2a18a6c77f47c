using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class MIRasterVisualTreeHelper
    {
        // To find a child of specified type 
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            try
            {
                if (parent == null) return null;

                DependencyObject foundChild = null;

                for (var index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
                {
                    foundChild = VisualTreeHelper.GetChild(parent, index);
                    if (foundChild != null)
                    {
                        // If the child is not of the request child type child
                        if (foundChild.GetType() != typeof(T))
                        {
                            // recursively drill down the tree
                            foundChild = FindChild<T>(foundChild);

                            // If the child is found, break so we do not overwrite the found child. 
                            if (foundChild != null && foundChild.GetType() == typeof(T))
                                break;
                        }
                        else
                        {
                            // If the child type is found break
                            break;
                        }
                    }
                }

                return foundChild as T;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return null;
            }
        }

        // To find a child of given set of types 
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent)
            where T : DependencyObject
        {
            var childrenCount = 0;
            if (parent != null)
            {
                childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            }
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child as T == null)
                {
                    foreach (var childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }

                }
                else
                {
                    yield return (T)child;
                }
            }
        }

        // To find parent of specified type
        public static T FindParent<T>(Visual v) where T : Visual
        {
            try
            {
                if (v == null) return null;

                v = VisualTreeHelper.GetParent(v) as Visual;
                while (v != null)
                {
                    T result = v as T;
                    if (result != null)
                        return result;
                    v = VisualTreeHelper.GetParent(v) as Visual;
                }

                return null;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return null;
            }
        }

        //To find a child of given type, with in the specified parent, based on Name if they exist
        public static T FindVisualChildByName<T>(DependencyObject parent, string name)
                where T : DependencyObject
        {
            try
            {
                if (parent == null) return null;

                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                    if (controlName == name)
                    {
                        return child as T;
                    }
                    T result = FindVisualChildByName<T>(child, name);
                    if (result != null)
                        return result;
                }

                return null;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return null;
            }
        }

        public static void EnablePropertyGridSplitter(FrameworkElement element, bool isEnabled)
        {
            // Search parents of type PropertyGrid and enable the 
            // thumb of the Property grid splitter.
            var propertyGrid = FindParent<PropertyGrid>(element);
            if (propertyGrid != null)
            {
                propertyGrid.IsSplitterEnabled = isEnabled;
            }
        }

        
    }
}
