// Stand-in for the host SDK's Windows facilities (not published): window lookup, the global mouse hook
// and Active Accessibility. Nothing can be hooked or read here, so they find no window and no object.
using System;

namespace AutoMate.Utilities.WinApi
{
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public static class Windows
    {
        public static IntPtr WindowFromPoint(POINT point) => IntPtr.Zero;
    }
}

namespace AutoMate.Utilities.WinApi.GlobalHook
{
    public class MouseEventArgs : EventArgs
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    /// <summary>No global hook is installed here: the events never fire.</summary>
    public static class HookManager
    {
        public static event MouseEventHandler MouseMove;
        public static event MouseEventHandler MouseUp;
    }
}

namespace AutoMate.Plugins.ActiveAccessibility
{
    public class AAObject
    {
        /// <summary>There is no accessible object to read here.</summary>
        public static AAObject FromPoint(int x, int y) => null;

        public AAObject Parent => null;

        public AutoMate.Utilities.WinApi.RECT GetBounds() => new AutoMate.Utilities.WinApi.RECT();
    }
}
