using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the ActionDestroy event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ActionDestroyEventHandler(object sender, ActionDestroyEventArgs args);
}
