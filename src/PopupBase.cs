/*
 * When the popup opens, its AutomationId, or its Name if no id is set, is copied onto the root of
 * the visual tree that holds the popup's first logical child, so UI automation tools can find the
 * popup's content. Popup content is hosted in a separate visual tree, so the code walks up from
 * that child to its root instead of searching down from the popup.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using TeltaTro.RasterEngine.UI.ViewModels;
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    /// <summary>
    /// Base class for Popup control used in dialog windows's "More" button. Makes
    /// the link between the MS automation and testing tools (assigns AutomationId).
    /// </summary>
    public class PopupBase : Popup
    {
        #region Protected Overrides

        /// <summary>
        /// Invoked when popup controls opens.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Runs after base.OnOpened, when the popup's content is in place.
            SetAutomationIdToLogicalChild();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the automation id to first logical child. This is a work around
        /// to make popup button (More button) available for testing.
        /// </summary>
        private void SetAutomationIdToLogicalChild()
        {
            IEnumerator enumerator = LogicalTreeHelper.GetChildren(this as DependencyObject).GetEnumerator();
            // Only the first logical child is used; a popup with no child is left unchanged.
            if (enumerator.MoveNext())
            {
                // A child that is not a FrameworkElement becomes null here, GetVisualParentRoot
                // returns null for it, and no id is set.
                var child = enumerator.Current as FrameworkElement;
                //find visual root so VisualTreeHelper works correctly
                var visualRoot = GetVisualParentRoot(child);
                if (visualRoot != null)
                {
                    //get automation id or name attached to popup
                    object automationId = GetValue(AutomationProperties.AutomationIdProperty);
                    // An unset or empty AutomationId falls back to the popup's Name.
                    if (automationId == null || string.IsNullOrEmpty(automationId.ToString()))
                    {
                        automationId = GetValue(FrameworkElement.NameProperty);
                    }
                    if (automationId != null)
                    {
                        //attach the automation id or name to the first child of popup
                        visualRoot.SetValue(AutomationProperties.AutomationIdProperty, automationId);
                    }
                }
            }
        }

        /// <summary>
        /// Gets ancestor of children, used to get the root of visual tree hierarchy.
        /// </summary>
        private Visual GetVisualParentRoot(Visual child)
        {
            Visual parent;
            Visual v = child;

            // Follows parent links until GetParent returns null and returns the last non-null
            // visual: for child → panel → root, the result is root.
            for (; v != null; v = parent)
            {
                parent = VisualTreeHelper.GetParent(v) as Visual;
                if (parent == null)
                    return v;
            }
            // Reached only when the child itself is null, and returns null.
            return v;
        }
        #endregion
    }
}
