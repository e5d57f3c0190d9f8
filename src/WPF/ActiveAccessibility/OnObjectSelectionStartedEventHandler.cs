using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.ActiveAccessibility
{
    /// <summary>
    /// Represents the method that will handle the ObjectSelectionStarted event.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnObjectSelectionStarted(object sender, ObjectSelectionStartedEventArgs args);
}
