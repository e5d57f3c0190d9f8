// The small plug-in that the tests load as the host does, and the engines its presentations name.
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoMate.Plugins.UI.Tests
{
    /// <summary>
    /// AMDB is the tag that Load passes to Initialize, and the root element of every step's markup
    /// in the tests.
    /// </summary>
    [Action(Tag = "AMDB")]
    public class DbAction : ActionInfo
    {
    }

    /// <summary>
    /// CreatesSession is why connect steps, unlike query steps, register and unregister their
    /// session with the host.
    /// </summary>
    [Activity(Action = typeof(DbAction), Name = "connect", CreatesSession = true)]
    public class ConnectActivity : ActivityInfo
    {
    }

    [Activity(Action = typeof(DbAction), Name = "query")]
    public class QueryActivity : ActivityInfo
    {
    }

    [ActivityPresentation(Presents = typeof(QueryActivity))]
    public class QueryEditor
    {
    }

    /// <summary>
    /// An editor for the Detail view that is named only through ExternalEditorReference is not
    /// among the editors registered at Initialize.
    /// </summary>
    [ActivityPresentation(Presents = typeof(ConnectActivity), EditorView = ActivityEditorView.Detail)]
    public class ConnectDetailEditor
    {
    }

    [ActionPresentation(Presents = typeof(DbAction))]
    [ExternalEditorReference(Editor = typeof(ConnectDetailEditor))]
    public class DbPresentation : ActionPresentation
    {
        public bool Initialized { get; private set; }

        public DbPresentation()
        {
            // The tests find the flag set right after Load.
            ActionInitialize += (s, e) => Initialized = true;
        }

        public override Icon ActionIcon16 => SystemIcons.Application.GetSize16();
        public override Icon ActionIcon32 => SystemIcons.Application.GetSize32();
        /// <summary>
        /// With no 48- or 64-pixel icon, those sizes give the host zero handles.
        /// </summary>
        public override Icon ActionIcon48 => null;
        public override Icon ActionIcon64 => null;
    }

    /// <summary>Stands for a settings window: renames the session and flips the step's status.</summary>
    public class TestEngine : UiEngine
    {
        public List<string> Messages { get; } = new List<string>();
        public AmlParam Shown { get; private set; }

        /// <summary>
        /// Hands the engine to its presentation so the tests can reach it. The cast needs the
        /// presentation to be a TestPresentation.
        /// </summary>
        public override void Initialize()
        {
            ((TestPresentation)Presentation).UsedEngine = this;
        }

        public override bool ShowActionSettings(ActionPresentation ap, AmlParam p, IntPtr appWindowHwnd, ref bool stepEnabled)
        {
            Shown = p;
            // Renaming the session and flipping the status make the engine's effect visible in
            // ShowForm's results.
            ap.SetSessionName(p, "Renamed");
            stepEnabled = !stepEnabled;
            return true;
        }

        public override void ShowErrorMessage(string message) => Messages.Add(message);
    }

    public class ThrowingEngine : TestEngine
    {
        /// <summary>
        /// Every call throws, so the tests can check the presentation's logging and its
        /// UnexpectedUiError message.
        /// </summary>
        public override bool ShowActionSettings(ActionPresentation ap, AmlParam p, IntPtr appWindowHwnd, ref bool stepEnabled) =>
            throw new InvalidOperationException("settings failed");
    }

    public abstract class TestPresentation : AmPresentation
    {
        public TestEngine UsedEngine { get; set; }

        /// <summary>Loads the presentation as the host does.</summary>
        public static T Load<T>(AutoMate.Host.HostCallback host) where T : TestPresentation, new()
        {
            var presentation = new T();
            Interop.AM10ActionPluginTemplate.IAM10GUI gui = presentation;
            // The host is set before Initialize. A null host passes through, which gives a
            // presentation with no host.
            gui.pCallbackGUI = host;
            gui.Initialize("AMDB");
            return presentation;
        }

        /// <summary>
        /// Looks up the AMDB action in Info and casts its presentation. The cast throws if another
        /// presentation type is registered for that tag.
        /// </summary>
        public DbPresentation Db => (DbPresentation)GetActionPresentation(Info.GetAction("AMDB"));
    }

    /// <summary>
    /// Ui names the engine type that the presentation creates at Initialize.
    /// </summary>
    [PluginPresentation(Ui = typeof(TestEngine))]
    public class DbPluginPresentation : TestPresentation
    {
    }

    [PluginPresentation(Ui = typeof(ThrowingEngine))]
    public class ThrowingPluginPresentation : TestPresentation
    {
    }

    /// <summary>A host whose user cancels the expression builder.</summary>
    public class CancellingHost : AutoMate.Host.HostCallback
    {
        /// <summary>
        /// Zero is taken as cancelled: the engine then reports false and keeps the original
        /// expression.
        /// </summary>
        public override int ShowExpressionBuilder(string expression, ref string answer) => 0;
    }
}
