using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the ActivityChanging event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ActivityChangingEventHandler(object sender, ActivityChangingEventArgs args);
}
