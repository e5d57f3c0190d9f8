// The smallest plug-in that the library's abstract classes need, and a host that loads it through the
// COM interface IAM10GUI with the host stand-in from stubs/.
using System;
using System.Drawing;
using AutoMate.Host;
using AutoMate.Plugins;
using AutoMate.Plugins.UI;
using Interop.AM10ActionPluginTemplate;

namespace HostExample
{
    /// <summary>
    /// AMFILE is the tag that Main passes to Initialize and GetActionHIcons, and it is also the
    /// root element name of the default step.
    /// </summary>
    [Action(Tag = "AMFILE")]
    public class FileAction : ActionInfo
    {
    }

    /// <summary>
    /// The default step in Main names this activity through ACTIVITY="open"; CreatesSession marks
    /// it as an activity that opens a session.
    /// </summary>
    [Activity(Action = typeof(FileAction), Name = "open", CreatesSession = true)]
    public class OpenActivity : ActivityInfo
    {
    }

    /// <summary>
    /// A second activity of the same action, reached only by a step given on the command line with
    /// ACTIVITY="read".
    /// </summary>
    [Activity(Action = typeof(FileAction), Name = "read")]
    public class ReadActivity : ActivityInfo
    {
    }

    [ActionPresentation(Presents = typeof(FileAction))]
    public class FilePresentation : ActionPresentation
    {
        /// <summary>
        /// All four sizes are taken from the same system icon.
        /// </summary>
        public override Icon ActionIcon16 => SystemIcons.Application.GetSize16();
        public override Icon ActionIcon32 => SystemIcons.Application.GetSize32();
        public override Icon ActionIcon48 => SystemIcons.Application.GetSize48();
        public override Icon ActionIcon64 => SystemIcons.Application.GetSize64();
    }

    /// <summary>In place of a settings window: prints the step and renames its session.</summary>
    public class ConsoleEngine : UiEngine
    {
        public override void Initialize()
        {
        }

        /// <summary>
        /// Returns true without asking anything, so the settings always count as confirmed.
        /// </summary>
        public override bool ShowActionSettings(ActionPresentation ap, AmlParam p, IntPtr appWindowHwnd, ref bool stepEnabled)
        {
            Console.WriteLine("Settings of {0} ({1}), session {2}", p.ActionTag, p.Activity.Name, ap.GetSessionName(p));
            // The newline-separated variable list is printed on one line, joined with commas.
            Console.WriteLine("Variables from the host: " + GetVariables().Replace(Environment.NewLine, ", "));
            ap.SetSessionName(p, "ExampleSession");
            return true;
        }

        public override void ShowErrorMessage(string message)
        {
            Console.Error.WriteLine(message);
        }
    }

    [PluginPresentation(Ui = typeof(ConsoleEngine))]
    public class ExamplePresentation : AmPresentation
    {
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // The in-memory host holds the variables, labels and sessions that the plug-in reads
            // back through the callback interface.
            var host = new HostCallback();
            host.Variables["FileName"] = "report.txt";
            host.Variables["Lines"] = "10";
            host.Labels.Add("Start");

            IAM10GUI gui = new ExamplePresentation();
            // The callback is set before any other call on the interface.
            gui.pCallbackGUI = host;
            gui.Initialize("AMFILE");

            gui.GetActionHIcons("AMFILE", out var icon16, out var icon32, out var icon48);
            // A zero handle means no icon of that size was produced.
            Console.WriteLine("Icons: 16x16 {0}, 32x32 {1}, 48x48 {2}", icon16 != 0, icon32 != 0, icon48 != 0);

            // If there is a first argument, it replaces the default step, so it should be a single
            // AMFILE element.
            var step = args.Length > 0 ? args[0] : "<AMFILE ACTIVITY=\"open\" SESSION=\"FileSession1\" />";
            // Parent window 0 gives the form no owner window. A false result ends the program with
            // exit code 1, and the new step status is discarded.
            if (!gui.ShowForm(0, step, true, out var newStep, out _))
                return 1;
            Console.WriteLine("Step: " + newStep);

            gui.StepAdded(newStep, "Task1", "Main");
            // Prints, comma-separated, the session names the host holds for AMFILE after the step
            // was added.
            Console.WriteLine("Sessions: " + host.GetSessionNames("AMFILE").Replace(Environment.NewLine, ", "));
            return 0;
        }
    }
}
