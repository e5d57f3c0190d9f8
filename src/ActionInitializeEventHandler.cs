using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the ActionInitialize event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ActionInitializeEventHandler(object sender, ActionInitializeEventArgs args);
}
