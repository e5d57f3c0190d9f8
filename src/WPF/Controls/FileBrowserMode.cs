using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Represents the dialog mode of a file browser control.
    /// </summary>
    [ComVisible(false)]
    public enum FileBrowserMode : int
    {
        /// <summary>
        /// No dialog.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Opens a file.
        /// </summary>
        FileOpen = 1,

        /// <summary>
        /// Saves a file.
        /// </summary>
        FileSaveAs = 2,

        /// <summary>
        /// Selects a folder.
        /// </summary>
        Folder = 3,
    }
}
