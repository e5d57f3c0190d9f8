// Stand-in for the host's COM type library (not published): the interface the host calls on a
// plug-in's presentation, and the interface through which the presentation calls the host.
using System.Runtime.InteropServices;

namespace Interop.AM10ActionPluginTemplate
{
    [ComVisible(true)]
    public interface IAM10GUI
    {
        object pCallbackGUI { get; set; }
        void Initialize(string actionName);
        void GetActionHIcons(string ActionName, out int HIcon1616, out int HIcon3232, out int HIcon4848);
        int GetActionImageHBitmap(string ActionName, int Size);
        void StepAdded(string AML, string TaskId, string FunctionName);
        void StepDeleted(string AML, string TaskId, string FunctionName);
        bool ShowForm(long ParentWindow, string strTagline, bool bStepStatus, out string strNewTagline, out bool bNewStepStatus);
        void ResetForm(string strActionTag);
    }

    [ComVisible(true)]
    public interface IAM10CallbackGUI
    {
        string GetVariableList();
        string GetLabelList();
        string GetTaskFunctionNames();
        string GetManagedTaskList();
        string GetSessionNames(string actionName);
        bool RegisterSessionName(string actionName, string sessionName);
        bool UnregisterSessionName(string actionName, string sessionName);
        string GetTypeDefinitionNames();
        string GetTypeDefinition(string name);
        bool DoesTypeDefinitionExist(string name);
        void RegisterTypeDefinition(string name, string definition);
        void UnregisterTypeDefinition(string name);
        /// <summary>1 when the user confirms, 0 when the user cancels.</summary>
        int ShowExpressionBuilder(string expression, ref string answer);
        string GetExpressionBuilderVariablesXML();
        string ExpressionBuilderDoCommand(string command);
        void GetArrayDefinition(string arrayName, out int rows, out int columns, out int depth);
        bool EncryptParameter(string plainText, string passphrase, ref string encrypted);
        bool DecryptParameter(string encrypted, ref string plainText, string passphrase);
    }
}
