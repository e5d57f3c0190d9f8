using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Identifies the type of editor returned by an action.
    /// </summary>
    [ComVisible(false)]
    public enum ActivityEditorView : int
    {
        /// <summary>
        /// Defaults to the default editor.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Opens the action's overview editor window.
        /// </summary>
        Overview = 1,

        /// <summary>
        /// Opens the action's detail editor window.
        /// </summary>
        Detail = 2,
    }
}
