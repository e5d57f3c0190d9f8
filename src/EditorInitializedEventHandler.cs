using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the EditorInitialized event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void EditorInitializedEventHandler(object sender, EditorInitializedEventArgs args);
}
