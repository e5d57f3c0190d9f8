using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.ActiveAccessibility
{
    /// <summary>
    /// Represents the method that will handle the ObjectSelectionEnded event.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnObjectSelectionEnded(object sender, ObjectSelectionEndedEventArgs args);
}
