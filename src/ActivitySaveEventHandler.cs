using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the ActivitySave event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ActivitySaveEventHandler(object sender, ActivitySaveEventArgs args);
}
