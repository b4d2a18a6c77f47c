/*
 * A view model's request to show a message, raised through its RequestMessageDisplay event: the
 * control that handles it shows a message box and writes the user's answer into Result.
 */
using System;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public enum MessageUIButton
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageBoxUIImage
    {
        Error,
        Information,
        Warning,
        Question
    }

    public enum MessageUIEventResult
    {
        None,
        Ok,
        Cancelled,
        Yes,
        No
    }

    public class MessageUIEventArgs : EventArgs
    {
        public string Message { get; set; }

        /// <summary>The box's caption; null for the application's title.</summary>
        public string Caption { get; set; }

        public MessageUIButton Buttons { get; set; }

        public MessageBoxUIImage Image { get; set; }

        public MessageUIEventResult Result { get; set; }
    }
}
