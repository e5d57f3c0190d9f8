/*
 * Base for a UI engine. Derived classes supply initialisation, the action settings dialog and
 * error display. The shared members reach the host through Presentation.Callback for variable
 * lists, label lists and the expression builder.
 */
using System;
using System.Runtime.InteropServices;
using AutoMate.Plugins;

namespace AutoMate.Plugins.UI
{
    [ComVisible(false)]
    public abstract class UiEngine
    {
        public abstract void Initialize();

        public abstract bool ShowActionSettings(ActionPresentation ap, AmlParam p, IntPtr appWindowHwnd, ref bool stepEnabled);

        public abstract void ShowErrorMessage(string message);

        public AmPresentation Presentation { get; internal set; }

        public string GetVariables()
        {
            // Without a presentation or callback there is no host to ask, so an empty string is
            // returned.
            if (Presentation == null || Presentation.Callback == null)
                return string.Empty;

            return Presentation.Callback.GetVariableList();
        }

        public string GetLabels()
        {
            if (Presentation == null || Presentation.Callback == null)
                return string.Empty;

            return Presentation.Callback.GetLabelList();
        }

        public bool LaunchExpressionBuilder(string expression, out string newExpression)
        {
            // Preset so that the out value equals the input on every early false return.
            newExpression = expression;

            if (Presentation == null || Presentation.Callback == null)
                return false;

            // On a zero result, newExpression keeps whatever the callback left in it, without
            // percent signs.
            if (Presentation.Callback.ShowExpressionBuilder(expression, ref newExpression) == 0)
                return false;

            // On success the result is wrapped in percent signs, so x becomes %x%.
            newExpression = string.Concat("%", newExpression, "%");
            return true;
        }
    }
}
