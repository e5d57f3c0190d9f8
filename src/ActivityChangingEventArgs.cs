/*
 * Event data with settable properties for a validation flag, the parameters and arbitrary user
 * data.
 */
using System;

namespace AutoMate.Plugins.UI
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ActivityChangingEventArgs : EventArgs
    {
        public bool IsValidated { get; set; }

        public AmlParam Parameters { get; set; }

        public object Userdata { get; set; }
    }
}
