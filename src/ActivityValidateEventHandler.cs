using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Represents the method that will handle the ActivityValidate event of a class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ActivityValidateEventHandler(object sender, ActivityValidateEventArgs args);
}
