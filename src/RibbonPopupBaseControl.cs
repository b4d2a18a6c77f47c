/*
 * Adds F1 help to PopupBase: releasing F1 anywhere inside the popup passes HelpTopicId to the
 * HelpInvoker of the data context, provided that context is a PopupViewModelBase with an invoker
 * set.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Windows.Input;
    using TeltaTro.RasterEngine.UI.ViewModels;

    /// <summary>
    /// This is the base class for any tools pane opened for two buttons OK and cancel on any dialog.
    /// </summary>
    public class RibbonPopupBaseControl : PopupBase
    {
        /// <summary>
        /// Gets or Sets Help Topic Id
        /// </summary>
        public HelpTopic HelpTopicId { get; set; }

        /// <summary>
        /// Initiates the instance of <see cref="RibbonPopupBaseControl"/> class.
        /// </summary>
        public RibbonPopupBaseControl()
        {
            // A preview (tunnelling) event, so F1 is seen before any child control handles the key
            // release.
            PreviewKeyUp += RibbonPopupBaseControl_PreviewKeyUp;
        }

        /// <summary>
        /// Allows the help window to be invoked from any context where the 
        /// F1 key is pressed.
        /// </summary>
        void RibbonPopupBaseControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.F1))
            {
                var popupViewModelBase = DataContext as PopupViewModelBase;
                // With no invoker, or any other kind of data context, F1 is left unhandled and
                // keeps routing.
                if (popupViewModelBase != null && popupViewModelBase.HelpInvoker != null)
                {
                    popupViewModelBase.HelpInvoker(HelpTopicId);
                    e.Handled = true;
                }
            }

        }
    }
}
