/*
 * Empty event data; it adds no members to EventArgs.
 */
using System;

namespace AutoMate.Plugins.UI
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EditorDestroyingEventArgs : EventArgs
    {

    }
}
