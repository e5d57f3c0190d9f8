/*
 * Carries no data of its own beyond the base EventArgs.
 */
using System;

namespace AutoMate.Plugins.UI
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EditorInitializedEventArgs : EventArgs
    {
    }
}
