// Stand-in for the host SDK's step parameters (not published): a step is one XML element whose tag is
// the action's tag and whose attributes are its values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace AutoMate.Plugins
{
    public class AmlParam
    {
        internal const string ActivityKey = "ACTIVITY";
        private const string OnErrorKey = "AM_ONERROR";

        private readonly XElement element;

        public enum OnErrorAlterFlowType { Stop, Continue, BreakLoop, GotoLabel, GotoStep }

        /// <summary>Throws an XmlException when the text is not one well-formed element.</summary>
        public AmlParam(string aml)
        {
            element = XElement.Parse(aml);
        }

        public string ActionTag => element.Name.LocalName;

        public ActivityInfo Activity { get; set; }

        /// <summary>The step written back as text.</summary>
        public string Markup => element.ToString(SaveOptions.DisableFormatting);

        /// <summary>The actions run on error, one child element each, named by its tag.</summary>
        public List<string> ErrorActions => element.Elements().Select(e => e.Name.LocalName).ToList();

        public OnErrorAlterFlowType OnErrorAlterFlow
        {
            get
            {
                OnErrorAlterFlowType flow;
                return Enum.TryParse(GetString(OnErrorKey), true, out flow) ? flow : OnErrorAlterFlowType.Stop;
            }
        }

        public bool Has(string name) => element.Attribute(name) != null;

        /// <summary>Null when the step has no such value.</summary>
        public string GetString(string name) => (string)element.Attribute(name);

        public void SetString(string name, string value) => element.SetAttributeValue(name, value);

        /// <summary>Binds the step to its action; a step of another action is refused.</summary>
        public void LoadMaps(ActionInfo action)
        {
            if (!string.Equals(action.Tag, ActionTag, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"The step '{ActionTag}' does not belong to the action '{action.Tag}'.");
        }

        /// <summary>Writes the activity into the step, so the step names it from now on.</summary>
        public void ApplyActivityConstraints() => SetString(ActivityKey, Activity.Name);
    }
}
