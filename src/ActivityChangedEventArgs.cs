/*
 * Event data that carries four settable values: the previous activity, the parameters, arbitrary
 * user data and a data binder.
 */
using System;

namespace AutoMate.Plugins.UI
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ActivityChangedEventArgs : EventArgs
    {
        public ActivityInfo PreviousActivity { get; set; }

        public AmlParam Parameters { get; set; }

        public object Userdata { get; set; }

        public IDataBinder Binder { get; set; }
    }
}
