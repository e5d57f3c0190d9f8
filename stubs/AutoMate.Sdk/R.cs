// Stand-in for the host SDK's string resources (not published): the strings this library shows.
namespace AutoMate.Resources.Plugins
{
    public static class R
    {
        public static string MalformedParameter => "The step's settings are malformed and cannot be shown.";
        public static string UnexpectedUiError => "An unexpected error occurred in the step's settings window.";
        /// <summary>{0} component, {1} step, {2} message, {3} stack trace.</summary>
        public static string WindowsLogUiError_f => "UI error in {0} for step {1}: {2}\n{3}";
        public static string ErrorDecryptedValueNotExpression => "The decrypted value is not a valid expression.";
        public static string ErrorNamedStringAlreadyExists => "An item with the same name already exists.";
        public static string ContinueToNextStep => "Continue to next step";
        public static string BreakLoop => "Break loop";
        public static string GotoLabel => "Go to label";
        public static string GotoStep => "Go to step";
        public static string StopTask => "Stop task";
        public static string OnErrorTimeoutDescriptionMs => "Timeout: {0} milliseconds.";
        public static string OnErrorTimeoutDescriptionSeconds => "Timeout: {0} seconds.";
        public static string OnErrorTimeoutDescriptionMinutes => "Timeout: {0} minutes.";
        public static string OnErrorTimeoutDescriptionHours => "Timeout: {0} hours.";
        public static string OnErrorRetry => "When Retrying: {0} times with a delay of {1} milliseconds.";
        public static string OnErrorRetryActionOrFlow => "When Retrying: {0} times with a delay of {1} milliseconds and then {2}.";
        public static string OnErrorRetryActionAndFlow => "When Retrying: {0} times with a delay of {1} milliseconds and Actions: {2} and then {3}.";
        public static string OnErrorRetryNoneActionOrFlow => "When Step Result: Failure then {0}.";
        public static string OnErrorRetryNoneActionAndFlow => "When Step Result: Failure and Actions: {0} then {1}.";
    }
}
