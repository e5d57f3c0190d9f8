using AutoMate.Plugins.ActiveAccessibility;
using System;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.ActiveAccessibility
{
    /// <summary>
    /// Represents the method that will be checked to allow the user to select an AA control.
    /// </summary>
    /// <param name="obj">Object to check whether or not it will be selectable.</param>
    [ComVisible(false)]
    public delegate bool AllowControlSelection(AAObject obj);
}
