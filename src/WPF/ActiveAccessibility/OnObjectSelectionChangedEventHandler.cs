using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.ActiveAccessibility
{
    /// <summary>
    /// Represents the method that will handle the ObjectSelectionChange event.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnObjectSelectionChanged(object sender, ObjectSelectionChangedEventArgs args);
}
