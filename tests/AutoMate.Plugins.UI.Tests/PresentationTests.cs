/*
 * Exercises AmPresentation through IAM10GUI, the interface the host calls. Initialize builds the
 * engine named by the plug-in's attribute and the action presentations. ShowForm hands a step's
 * markup to the engine, in a string form and in an AmlParam form. Added and deleted steps register
 * their sessions with the host, and host lists, the expression builder and action icons are passed
 * through. HostCallback plays the host, and TestEngine records the step it was shown and the
 * messages it displayed.
 */
using System;
using System.IO;
using System.Linq;
using AutoMate.Host;
using AutoMate.Resources.Plugins;
using Interop.AM10ActionPluginTemplate;
using Xunit;

namespace AutoMate.Plugins.UI.Tests
{
    public class PresentationTests
    {
        private const string ConnectStep = "<AMDB ACTIVITY=\"connect\" SESSION=\"Orders\" />";
        private readonly HostCallback host = new HostCallback();

        private T Load<T>(HostCallback callback = null) where T : TestPresentation, new() =>
            TestPresentation.Load<T>(callback ?? host);

        [Fact]
        public void InitializeCreatesEngineAndPresentationsAndRegistersDefaultEditors()
        {
            var presentation = Load<DbPluginPresentation>();

            // The engine points back at its presentation, and the engine's Initialize hands itself
            // over as UsedEngine.
            Assert.Same(presentation, presentation.UsedEngine.Presentation);
            Assert.True(presentation.Db.Initialized);
            Assert.Same(presentation, presentation.Db.Presentation);
            Assert.Equal(typeof(QueryEditor), presentation.Db.GetEditor(new QueryActivity()));
            // QueryEditor is registered from its attribute. ConnectDetailEditor is a Detail view
            // named only through ExternalEditorReference, and it is not registered.
            Assert.Null(presentation.Db.GetEditor(new ConnectActivity()));
            Assert.Single(presentation.Actions);
        }

        [Fact]
        public void ShowFormHandsTheStepToTheEngineAndReturnsWhatItChanged()
        {
            IAM10GUI gui = Load<DbPluginPresentation>();

            // TestEngine renames the session from Orders to Renamed and flips the status, so true
            // comes back as false and the returned markup is rewritten.
            Assert.True(gui.ShowForm(42, ConnectStep, true, out var newStep, out var status));

            Assert.Equal("<AMDB ACTIVITY=\"connect\" SESSION=\"Renamed\" />", newStep);
            Assert.False(status);
        }

        [Fact]
        public void ShowFormWritesTheActivityIntoTheStepAndHandsBackTheParameters()
        {
            var presentation = Load<DbPluginPresentation>();

            Assert.True(presentation.ShowForm(0, "<AMDB ACTIVITY=\"QUERY\" />", false, out AmlParam p, out var status));

            Assert.Same(p, presentation.UsedEngine.Shown);
            Assert.Equal(new QueryActivity(), p.Activity);
            // "QUERY" is matched to the query activity regardless of case, and the activity's own
            // name is written back into the step. The engine flips the false status to true.
            Assert.Equal("query", p.GetString("ACTIVITY"));
            Assert.True(status);
        }

        [Theory]
        [InlineData("<AMDB ACTIVITY=\"connect\"")]
        [InlineData("not a step")]
        public void ShowFormReportsAMalformedStep(string step)
        {
            var presentation = Load<DbPluginPresentation>();

            // Both overloads fail the same way: the string form returns the input unchanged, the
            // AmlParam form gives null, and each call shows MalformedParameter once.
            Assert.False(((IAM10GUI)presentation).ShowForm(0, step, true, out var newStep, out _));
            Assert.False(presentation.ShowForm(0, step, true, out AmlParam p, out _));

            Assert.Equal(step, newStep);
            Assert.Null(p);
            Assert.Equal(new[] { R.MalformedParameter, R.MalformedParameter }, presentation.UsedEngine.Messages);
        }

        [Theory]
        [InlineData("<AMDB ACTIVITY=\"drop\" />")]
        [InlineData("<AMDB />")]
        [InlineData("<AMOTHER ACTIVITY=\"connect\" />")]
        public void ShowFormRefusesAStepOfNoKnownActivity(string step)
        {
            var presentation = Load<DbPluginPresentation>();

            // A step whose activity is unknown or missing, or whose root tag belongs to another
            // action, is refused quietly: no message appears and the engine is shown nothing.
            Assert.False(((IAM10GUI)presentation).ShowForm(0, step, true, out var newStep, out _));

            Assert.Equal(step, newStep);
            Assert.Null(presentation.UsedEngine.Shown);
            Assert.Empty(presentation.UsedEngine.Messages);
        }

        [Fact]
        public void ShowFormLogsAndReportsAnEngineFailure()
        {
            var presentation = Load<ThrowingPluginPresentation>();
            var log = new StringWriter();
            var stderr = Console.Error;
            // Failures are logged to standard error, so the test captures it here and restores it
            // in finally. TestPlugin turns off parallel test runs, which keeps this swap from
            // reaching other tests.
            Console.SetError(log);
            try
            {
                Assert.False(((IAM10GUI)presentation).ShowForm(0, ConnectStep, true, out var newStep, out _));
                Assert.False(presentation.ShowForm(0, ConnectStep, true, out AmlParam _, out _));
                Assert.Equal(ConnectStep, newStep);
            }
            finally
            {
                Console.SetError(stderr);
            }

            Assert.Equal(new[] { R.UnexpectedUiError, R.UnexpectedUiError }, presentation.UsedEngine.Messages);
            // The logged line follows WindowsLogUiError_f, filled with the presentation class
            // name, the step markup and the exception message, and starts with a [2000] prefix.
            Assert.Contains("[2000] UI error in ThrowingPluginPresentation for step " + ConnectStep + ": settings failed", log.ToString());
        }

        [Fact]
        public void ShowFormWithoutAnEngineDoesNothing()
        {
            // NoEnginePresentation names no engine type, so ShowForm has nothing to call and
            // returns false with the step unchanged.
            IAM10GUI gui = new NoEnginePresentation();
            gui.Initialize("AMDB");

            Assert.False(gui.ShowForm(0, ConnectStep, true, out var newStep, out _));
            Assert.Equal(ConnectStep, newStep);
        }

        [Fact]
        public void StepsThatCreateASessionRegisterAndUnregisterIt()
        {
            IAM10GUI gui = Load<DbPluginPresentation>();

            gui.StepAdded(ConnectStep, "Task1", "Main");
            gui.StepAdded("<AMDB ACTIVITY=\"query\" SESSION=\"Reports\" />", "Task1", "Main");
            // Only connect creates a session, so the query step registers nothing. A connect step
            // with no SESSION registers nothing either.
            gui.StepAdded("<AMDB ACTIVITY=\"connect\" />", "Task1", "Main");
            Assert.Equal(new[] { "Orders" }, host.Sessions["AMDB"]);

            // Deleting a query step that names Orders leaves the session in place. Only deleting
            // the connect step removes it.
            gui.StepDeleted("<AMDB ACTIVITY=\"query\" SESSION=\"Orders\" />", "Task1", "Main");
            Assert.Equal(new[] { "Orders" }, host.Sessions["AMDB"]);
            gui.StepDeleted(ConnectStep, "Task1", "Main");
            Assert.Empty(host.Sessions["AMDB"]);
        }

        [Fact]
        public void HostListsReachTheEditors()
        {
            host.Variables["b"] = "2";
            host.Variables["a"] = "1";
            host.Labels.AddRange(new[] { "Start", "" });
            host.TaskFunctions.Add("Main");
            host.ManagedTasks["Zeta"] = "Tasks/b";
            host.ManagedTasks["Alpha"] = "Tasks/c";
            host.ManagedTasks["Beta"] = "Tasks/a";
            host.Arrays["grid"] = new[] { 3, 4, 1 };
            var presentation = Load<DbPluginPresentation>();

            Assert.Same(host, presentation.pCallbackGUI);
            // Variables keep the host's insertion order, not name order.
            Assert.Equal(new[] { "b", "a" }, presentation.GetVariables());
            // Empty labels are dropped.
            Assert.Equal(new[] { "Start" }, presentation.GetLabels());
            Assert.Equal(new[] { "Main" }, presentation.GetTaskFuntions());
            // Managed tasks are ordered by path, from Tasks/a to Tasks/c, not by name.
            Assert.Equal(new[] { "Beta", "Zeta", "Alpha" }, presentation.GetManagedTasks().Select(t => t.Key));
            presentation.GetArrayDimensions("grid", out var rows, out var columns, out var depth);
            Assert.Equal(new[] { 3, 4, 1 }, new[] { rows, columns, depth });
            Assert.Contains("NAME=\"a\" VALUE=\"1\"", presentation.GetExpressionBuilderVariablesXML());
            // %b% is expanded to its value, 2.
            Assert.Equal("2 is 2", presentation.ExpressionBuilderDoCommand("%b% is 2"));
        }

        [Fact]
        public void HostListsAreEmptyWithoutAHost()
        {
            var presentation = new DbPluginPresentation();

            Assert.Empty(presentation.GetVariables());
            Assert.Empty(presentation.GetLabels());
            Assert.Empty(presentation.GetTaskFuntions());
            // Without a host the lists are empty, but managed tasks and the expression builder
            // give null.
            Assert.Null(presentation.GetManagedTasks());
            Assert.Null(presentation.LaunchExpressionBuilder("x"));
            Assert.Null(presentation.GetArrayDefinition("x"));
        }

        [Fact]
        public void ExpressionBuilderReturnsWhatTheHostConfirms()
        {
            host.Variables["Count"] = "3";
            host.Labels.Add("Start");
            var presentation = Load<DbPluginPresentation>();
            var engine = presentation.UsedEngine;

            // The presentation returns the confirmed text as it is, while the engine returns it
            // wrapped as %Count + 1%. Array definitions also come back wrapped.
            Assert.Equal("Count + 1", presentation.LaunchExpressionBuilder("Count + 1"));
            Assert.Equal("%arr[1]%", presentation.GetArrayDefinition("arr[1]"));
            Assert.True(engine.LaunchExpressionBuilder("Count + 1", out var expression));
            Assert.Equal("%Count + 1%", expression);
            // The engine gives the host's lists as strings, here the single variable and the
            // single label.
            Assert.Equal("Count", engine.GetVariables());
            Assert.Equal("Start", engine.GetLabels());
        }

        [Fact]
        public void ExpressionBuilderKeepsTheOriginalWhenCancelled()
        {
            var presentation = Load<DbPluginPresentation>(new CancellingHost());

            // A cancelled builder makes the engine return false and hand back the input, and the
            // presentation's calls give null.
            Assert.False(presentation.UsedEngine.LaunchExpressionBuilder("Count + 1", out var expression));
            Assert.Equal("Count + 1", expression);
            Assert.Null(presentation.LaunchExpressionBuilder("Count + 1"));
            Assert.Null(presentation.GetArrayDefinition("arr[1]"));
        }

        [Fact]
        public void EngineWithoutAHostGetsNothing()
        {
            // An engine with no presentation has no host: it gives empty lists, and the builder
            // fails and keeps the input.
            var engine = new TestEngine();

            Assert.Equal(string.Empty, engine.GetVariables());
            Assert.Equal(string.Empty, engine.GetLabels());
            Assert.False(engine.LaunchExpressionBuilder("x", out var expression));
            Assert.Equal("x", expression);
        }

        [Fact]
        public void ActionIconsReachTheHost()
        {
            IAM10GUI gui = Load<DbPluginPresentation>();

            // The lower-case tag "amdb" still finds AMDB. The 48-pixel icon is null, which gives a
            // zero handle.
            gui.GetActionHIcons("amdb", out var icon16, out var icon32, out var icon48);
            Assert.NotEqual(0, icon16);
            Assert.NotEqual(0, icon32);
            Assert.Equal(0, icon48);
            // Bitmaps exist only for the sizes whose icon DbPresentation returns, and an unknown
            // tag gives zero.
            Assert.NotEqual(0, gui.GetActionImageHBitmap("AMDB", 32));
            Assert.Equal(0, gui.GetActionImageHBitmap("AMDB", 48));
            Assert.Equal(0, gui.GetActionImageHBitmap("AMDB", 64));
            Assert.Equal(0, gui.GetActionImageHBitmap("AMOTHER", 16));
            gui.GetActionHIcons("AMOTHER", out icon16, out _, out _);
            Assert.Equal(0, icon16);
        }

        [Theory]
        [InlineData(16)]
        [InlineData(32)]
        [InlineData(48)]
        [InlineData(64)]
        public void IconHelperPicksTheRequestedSize(int size)
        {
            // One icon holds all four sizes, so each getter has to pick its own size.
            var icon = TestIcon.Create(16, 32, 48, 64);
            var sized = size == 16 ? icon.GetSize16() : size == 32 ? icon.GetSize32() : size == 48 ? icon.GetSize48() : icon.GetSize64();

            Assert.Equal(new System.Drawing.Size(size, size), sized.Size);
            // GetSize with equal width and height matches the fixed-size getter.
            Assert.Equal(sized.Size, icon.GetSize(size, size).Size);
        }
    }

    /// <summary>
    /// The class has no PluginPresentation attribute, so Initialize creates no engine for it.
    /// </summary>
    public class NoEnginePresentation : AmPresentation
    {
    }
}
