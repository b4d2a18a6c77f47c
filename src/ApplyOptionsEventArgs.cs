/*
 * Event data for closing an options panel, telling the handler whether the chosen options should
 * be applied.
 */
using System;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class ApplyOptionsEventArgs : EventArgs
    {
        public ApplyOptionsEventArgs()
        {
            ApplyOptions = false;
        }
        public bool ApplyOptions { get; set; }
    }
}
