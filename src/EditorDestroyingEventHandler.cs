using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the EditorDestroying event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void EditorDestroyingEventHandler(object sender, EditorDestroyingEventArgs args);
}
