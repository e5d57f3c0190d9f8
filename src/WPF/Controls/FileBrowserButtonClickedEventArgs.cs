using System;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Event data for the FileBrowserButtonClicked event; carries no values.
    /// </summary>
    [ComVisible(false)]
    public class FileBrowserButtonClickedEventArgs : EventArgs
    {
    }
}
