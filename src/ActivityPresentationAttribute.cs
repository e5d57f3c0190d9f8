/*
 * Class-only attribute, allowed once per class, that records a presented type, an editor view and
 * a binder autowiring flag.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    [ComVisible(false),
    AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public sealed class ActivityPresentationAttribute : Attribute
    {
        public ActivityPresentationAttribute()
        {
            // EditorView starts at Default unless the attribute usage sets it.
            EditorView = ActivityEditorView.Default;
        }

        public bool AutowireBinder { get; set; }
        public Type Presents { get; set; }
        public ActivityEditorView EditorView { get; set; }
    }
}
