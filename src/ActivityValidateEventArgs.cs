using System;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Provides data and interfaces for validating that the change activity action is valid.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ActivityValidateEventArgs : EventArgs
    {
        /// <summary>
        /// When set, validation should report its result through IsValid and Message without
        /// showing prompts.
        /// </summary>
        public bool ValidateSilently { get; set; }

        public string Message { get; set; }

        public bool IsValid { get; set; }

        /// <summary>
        /// Handled and Validated are separate flags from IsValid; this code leaves their meaning to
        /// the handlers.
        /// </summary>
        public bool Handled { get; set; }

        public bool Validated { get; set; }
    }
}
