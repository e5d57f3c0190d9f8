/*
 * Class attribute that may be applied several times to one class, each instance naming one editor
 * type, which stays null until Editor is set.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins
{
    [ComVisible(false),
    AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    public sealed class ExternalEditorReferenceAttribute : Attribute
    {
        public ExternalEditorReferenceAttribute()
        {
            Editor = null;
        }

        public System.Type Editor { get; set; }
    }
}
