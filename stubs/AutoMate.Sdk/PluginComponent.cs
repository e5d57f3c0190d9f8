// Stand-in for the host's plug-in SDK (not published): the component base, the plug-in description
// built by reflection over the plug-in's assembly, and the action and activity descriptions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AutoMate.Plugins
{
    public abstract class AmPluginComponent
    {
        private PluginInfo info;

        /// <summary>The description of the plug-in whose assembly holds this component.</summary>
        protected PluginInfo Info => info ??= new PluginInfo(GetType().Assembly);

        /// <summary>Parses a step; throws on malformed text.</summary>
        public AmlParam CreateParam(string aml) => new AmlParam(aml);

        /// <summary>There is no Windows event log here: the formatted line goes to standard error.</summary>
        public void WriteToWindowsLog(int id, string format, params object[] args)
        {
            Console.Error.WriteLine("[{0}] {1}", id, string.Format(format, args));
        }
    }

    public class PluginInfo
    {
        private readonly List<ActionInfo> actions = new List<ActionInfo>();
        private readonly List<ActivityInfo> activities = new List<ActivityInfo>();

        public PluginInfo(Assembly assembly)
        {
            var types = assembly.GetTypes().Where(t => !t.IsAbstract).ToList();
            foreach (var type in types.Where(t => t.IsSubclassOf(typeof(ActionInfo))))
            {
                var att = type.GetCustomAttribute<ActionAttribute>();
                if (att == null) continue;
                var action = (ActionInfo)Activator.CreateInstance(type);
                action.Tag = att.Tag;
                action.Plugin = this;
                actions.Add(action);
            }
            foreach (var type in types.Where(t => t.IsSubclassOf(typeof(ActivityInfo))))
            {
                var att = type.GetCustomAttribute<ActivityAttribute>();
                var action = att == null ? null : FindAction(att.Action);
                if (action == null) continue;
                var activity = (ActivityInfo)Activator.CreateInstance(type);
                activity.Action = action;
                activity.Metadata = att;
                activities.Add(activity);
            }
        }

        public ActionInfo FindAction(Type type) => actions.FirstOrDefault(a => a.GetType() == type);

        public ActivityInfo FindActivity(Type type) => activities.FirstOrDefault(a => a.GetType() == type);

        /// <summary>The activity that the step names in its ACTIVITY value, within the step's action.</summary>
        public ActivityInfo FindActivity(AmlParam p)
        {
            var action = GetAction(p.ActionTag);
            var name = p.GetString(AmlParam.ActivityKey);
            return activities.FirstOrDefault(a => a.Action.Equals(action)
                && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ActionInfo GetAction(string name) =>
            actions.FirstOrDefault(a => string.Equals(a.Tag, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>An action is known to the host by its tag.</summary>
        public string GetActionId(ActionInfo action) => action.Tag;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionAttribute : Attribute
    {
        public string Tag { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionMetadataAttribute : Attribute
    {
    }

    /// <summary>Marks an activity: the action it belongs to, its name in steps, whether it opens a session.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public Type Action { get; set; }
        public string Name { get; set; }
        public bool CreatesSession { get; set; }
    }

    public abstract class ActionInfo
    {
        private const string SessionKey = "SESSION";

        public string Tag { get; internal set; }
        public PluginInfo Plugin { get; internal set; }
        public virtual string DefaultSessionName => Tag + "Session1";
        public virtual string CryptPassphrase => Tag;

        public bool IsDefaultSession(AmlParam p) => GetSessionName(p) == DefaultSessionName;

        public string GetSessionName(AmlParam p) =>
            p.Has(SessionKey) ? p.GetString(SessionKey) : DefaultSessionName;

        public void SetSessionName(AmlParam p, string name) => p.SetString(SessionKey, name);

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType();
        public override int GetHashCode() => GetType().GetHashCode();
    }

    public abstract class ActivityInfo
    {
        public ActionInfo Action { get; internal set; }
        internal ActivityAttribute Metadata { get; set; }
        public string Name => Metadata.Name ?? GetType().Name;

        public ActivityAttribute GetMetadata() => Metadata;

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType();
        public override int GetHashCode() => GetType().GetHashCode();
    }

    public interface IDataBinder
    {
    }

    public class DecryptionException : Exception
    {
        public DecryptionException() { }
        public DecryptionException(string message) : base(message) { }
    }

    public class EncryptionException : Exception
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumMarkupAttribute : Attribute
    {
        public string Label { get; set; }
        public bool HideFromLists { get; set; }

        public static string GetLabel(FieldInfo field, EnumMarkupAttribute markup) => markup.Label ?? field.Name;
    }
}
