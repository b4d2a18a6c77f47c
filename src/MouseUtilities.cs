/*
 * Reads the cursor position from Win32 in screen coordinates and converts it into the coordinate
 * space of a given WPF visual.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class MouseUtilities
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

        /// <summary>
        /// Gets the current mouse position on screen
        /// </summary>
        public static Point GetMousePosition(Visual relativeTo)
        {
            Win32Point mouse = new Win32Point();
            // The native call fills the struct through the reference.
            GetCursorPos(ref mouse);

            Point point = new Point(mouse.X, mouse.Y);
            // WPF throws here if the visual is not connected to a presentation source.
            return relativeTo.PointFromScreen(point);
        }

        /// <summary>
        /// Structure representing a point.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        private struct Win32Point
        {
            /// <summary>
            /// Two 32-bit fields in sequential layout match the native point the call writes into.
            /// </summary>
            public Int32 X;
            public Int32 Y;
        };

    
    }
}
