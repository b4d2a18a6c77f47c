/*
 * Carries the old and new integer values when a change event is raised.
 */
using System;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class ValueChangeEventArgs : EventArgs
    {
        public int OldValue { get; set; }
        public int NewValue { get; set; }

        public ValueChangeEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
