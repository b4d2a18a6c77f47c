/*
 * The base of the view models that a control binds to: validation (ValidatableViewModel), the
 * IsValid flag that editors set, and messages to the user, raised through RequestMessageDisplay,
 * which the control (BaseControl) answers with a message box.
 */
using System;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class BaseVm : ValidatableViewModel
    {
        private bool _isValid = true;

        public event EventHandler RequestMessageDisplay;

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>Shows the message with an OK button.</summary>
        protected void DisplayMessage(string message, MessageBoxUIImage image)
        {
            var handler = RequestMessageDisplay;
            if (handler != null)
            {
                handler(this, new MessageUIEventArgs { Message = message, Image = image });
            }
        }
    }
}
