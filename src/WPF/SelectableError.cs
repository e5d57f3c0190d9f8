/*
 * Holds an error's code and message with a selection flag, as plain auto-properties that raise no
 * change notifications.
 */
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF {
    [ComVisible(false)]
    public class SelectableError
    {
        public int Code
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public bool IsSelected
        {
            get;
            set;
        }
    }
}
