/*
 * Event data that carries only a settable parameters property.
 */
using System;

namespace AutoMate.Plugins.UI
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ActivitySaveEventArgs : EventArgs
    {
        public AmlParam Parameters { get; set; }
    }
}
