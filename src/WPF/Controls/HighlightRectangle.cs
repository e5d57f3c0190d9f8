/*
 * Shows a borderless, transparent, top-most window whose only content is a 3-pixel frame, placed
 * over a screen rectangle to outline it. Setting Location moves and sizes the window, IsVisible
 * shows or hides it without activating it, and SetColor paints the frame. Once the native handle
 * exists, WS_EX_TRANSPARENT is added to the window's extended style so mouse input reaches the
 * windows below.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using AutoMate.Utilities.WinApi;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// A top-most frame drawn around a rectangle of the screen. Its window lets every click through
    /// to the windows below.
    /// </summary>
    [ComVisible(false)]
    public class HighlightRectangle
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TRANSPARENT = 0x20;

        private readonly Border frame = new Border { BorderThickness = new Thickness(3) };
        private readonly Window window;
        /// <summary>
        /// Holds the last rectangle assigned, returned as given even when the window size was
        /// clamped.
        /// </summary>
        private RECT location;

        public HighlightRectangle()
        {
            window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false,
                Content = frame
            };
            // SourceInitialized is the first point at which the window has a native handle. OR-ing
            // keeps the extended styles that are already set.
            window.SourceInitialized += (s, e) =>
            {
                var hwnd = new WindowInteropHelper(window).Handle;
                SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_TRANSPARENT);
            };
        }

        public bool IsVisible
        {
            get { return window.IsVisible; }
            set
            {
                // Because ShowActivated is false, showing the frame does not take focus from the
                // current window.
                if (value)
                    window.Show();
                else
                    window.Hide();
            }
        }

        public RECT Location
        {
            get { return location; }
            set
            {
                location = value;
                window.Left = value.Left;
                window.Top = value.Top;
                // An inverted rectangle, for example Left 100 and Right 50, gives width 0 instead
                // of a negative Width, which WPF rejects.
                window.Width = Math.Max(0, value.Right - value.Left);
                window.Height = Math.Max(0, value.Bottom - value.Top);
            }
        }

        public void SetColor(System.Drawing.Color color)
        {
            // Converts the System.Drawing color to a WPF color with the same alpha; each call
            // creates a new brush.
            frame.BorderBrush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
