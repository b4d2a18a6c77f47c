// Event arguments that carry one value, e.g. the path of the newly selected input file.
using System;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
