using System;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Represents a UI element that can fail activity validation.
    /// </summary>
    [ComVisible(false)]
    public interface IValidatingControl
    {
        /// <summary>
        /// Marks the current instance as failed for validation.
        /// </summary>
        /// <param name="message">Error message to be displayed.</param>
        void FailValidation(String message);
    }
}
