using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the ActivityChanged event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ActivityChangedEventHandler(object sender, ActivityChangedEventArgs args);
}
