// Stand-in for the automation host (the program that loads plug-ins through COM): its callback
// interface, kept in memory. There is no dialog: the expression builder takes the expression as given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Interop.AM10ActionPluginTemplate;

namespace AutoMate.Host
{
    public class HostCallback : IAM10CallbackGUI
    {
        /// <summary>The COM error raised when a decrypted value is not a valid expression.</summary>
        public const int PlainTextContainsBadExpression = unchecked((int)0x80041001);
        private const string Marker = "AM:";

        /// <summary>Variable names and their values.</summary>
        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();
        public List<string> Labels { get; } = new List<string>();
        public List<string> TaskFunctions { get; } = new List<string>();
        /// <summary>Managed task names and their values.</summary>
        public Dictionary<string, string> ManagedTasks { get; } = new Dictionary<string, string>();
        /// <summary>Session names per action id.</summary>
        public Dictionary<string, List<string>> Sessions { get; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> TypeDefinitions { get; } = new Dictionary<string, string>();
        /// <summary>Array sizes: rows, columns, depth.</summary>
        public Dictionary<string, int[]> Arrays { get; } = new Dictionary<string, int[]>();

        private static string Lines(IEnumerable<string> items) => string.Join(Environment.NewLine, items);

        public string GetVariableList() => Lines(Variables.Keys);
        public string GetLabelList() => Lines(Labels);
        public string GetTaskFunctionNames() => Lines(TaskFunctions);
        public string GetManagedTaskList() => Lines(ManagedTasks.Select(t => t.Key + "," + t.Value));

        public string GetSessionNames(string actionName) =>
            Sessions.TryGetValue(actionName, out var names) ? Lines(names) : string.Empty;

        public bool RegisterSessionName(string actionName, string sessionName)
        {
            if (!Sessions.TryGetValue(actionName, out var names))
                Sessions[actionName] = names = new List<string>();
            if (names.Contains(sessionName)) return false;
            names.Add(sessionName);
            return true;
        }

        public bool UnregisterSessionName(string actionName, string sessionName) =>
            Sessions.TryGetValue(actionName, out var names) && names.Remove(sessionName);

        public string GetTypeDefinitionNames() => Lines(TypeDefinitions.Keys);
        public string GetTypeDefinition(string name) => TypeDefinitions.TryGetValue(name, out var value) ? value : null;
        public bool DoesTypeDefinitionExist(string name) => TypeDefinitions.ContainsKey(name);
        public void RegisterTypeDefinition(string name, string definition) => TypeDefinitions[name] = definition;
        public void UnregisterTypeDefinition(string name) => TypeDefinitions.Remove(name);

        public virtual int ShowExpressionBuilder(string expression, ref string answer)
        {
            answer = expression;
            return 1;
        }

        public string GetExpressionBuilderVariablesXML() =>
            new XElement("VARIABLES", Variables.Select(v =>
                new XElement("VARIABLE", new XAttribute("NAME", v.Key), new XAttribute("VALUE", v.Value)))).ToString();

        /// <summary>Expands each %name% of a known variable to its value.</summary>
        public string ExpressionBuilderDoCommand(string command) =>
            Regex.Replace(command, "%([^%]*)%", m => Variables.TryGetValue(m.Groups[1].Value, out var v) ? v : m.Value);

        public void GetArrayDefinition(string arrayName, out int rows, out int columns, out int depth)
        {
            var size = Arrays.TryGetValue(arrayName, out var s) ? s : new int[3];
            rows = size[0];
            columns = size[1];
            depth = size[2];
        }

        public bool EncryptParameter(string plainText, string passphrase, ref string encrypted)
        {
            if (string.IsNullOrEmpty(passphrase)) return false;
            using (var aes = Aes.Create())
            {
                aes.Key = Key(passphrase);
                var data = Encoding.UTF8.GetBytes(Marker + plainText);
                var cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                encrypted = Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
            return true;
        }

        /// <summary>False when the value was not encrypted with this passphrase.</summary>
        public bool DecryptParameter(string encrypted, ref string plainText, string passphrase)
        {
            string text;
            try
            {
                var bytes = Convert.FromBase64String(encrypted);
                using (var aes = Aes.Create())
                {
                    aes.Key = Key(passphrase);
                    aes.IV = bytes.Take(16).ToArray();
                    text = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 16, bytes.Length - 16));
                }
            }
            catch (Exception)
            {
                return false;
            }
            if (!text.StartsWith(Marker, StringComparison.Ordinal)) return false;
            text = text.Substring(Marker.Length);
            if (text.Count(c => c == '%') % 2 != 0)
                throw new COMException("The decrypted value is not a valid expression.", PlainTextContainsBadExpression);
            plainText = text;
            return true;
        }

        private static byte[] Key(string passphrase)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(passphrase ?? string.Empty));
        }
    }
}
