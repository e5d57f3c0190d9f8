using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Represents the method that will handle the FileBrowserButtonClicked event.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnFileBrowserButtonClicked(object sender, FileBrowserButtonClickedEventArgs args);
}
