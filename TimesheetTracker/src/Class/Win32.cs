/*
 * Declares two user32 functions and the point structure they share, called from managed code to
 * position a native window over a WPF element.
 */
namespace TimesheetTracker.Class
{
    using System;
    using System.Windows;
    using System.Runtime.InteropServices;

    public static class Win32
    {
        /// <summary>
        /// Two 32-bit ints in x, y order, matching the layout that ClientToScreen fills through its
        /// ref parameter.
        /// </summary>
        public struct Point
        {
            public int x;
            public int y;
            public Point(int _x, int _y) { x = _x; y = _y; }
            /// <summary>
            /// Convert.ToInt32 rounds to the nearest integer with halves going to even, so 10.5
            /// becomes 10 and 11.5 becomes 12.
            /// </summary>
            public Point(System.Windows.Point _point) { x = Convert.ToInt32(_point.X); y = Convert.ToInt32(_point.Y); }
        }

        /// <summary> moves an external hwnd by given distance, example applied in this preoject: moving the browser control overlay window to sit exactly on top of the WPF control that is the WebBrowserContainer instance </summary>
        [DllImport("user32.dll")]
        internal static extern bool MoveWindow(IntPtr _hwnd, int _x, int _y, int _width, int _height, bool repaint);

        /// <summary> when working with different dpi settings and different rendering methods (wpf if you will) this function allows us to get the compensated location for where our control is, remember, win32 calculates based on 96dpi, so if we are on anything else, we need this normalized in wpf</summary>
        [DllImport("user32.dll")]
        internal static extern bool ClientToScreen(IntPtr _hwnd, ref Win32.Point _point);
    }
}
