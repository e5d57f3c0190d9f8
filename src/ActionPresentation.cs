using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AutoMate.Plugins;
using AutoMate.Resources.Plugins;
using System.Drawing;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Base for the settings-editor side of an action: supplies icons, maps activities to editor
    /// types, and routes session and encryption calls through the host callback.
    /// </summary>
    [ComVisible(false)]
    public abstract class ActionPresentation
    {
        private ActionInitializeEventHandler _actionInitialize;
        
        public event ActionInitializeEventHandler ActionInitialize
        {
            add
            {
                _actionInitialize += value;
            }
            remove
            {
                _actionInitialize -= value;
            }
        }

        /// <summary>
        /// HRESULT the host returns from DecryptParameter when the decrypted value is not a valid
        /// expression; compared as a signed int against COMException.ErrorCode.
        /// </summary>
        protected const uint PlainTextContainsBadExpression = 0x80041001;

        protected ActionPresentation()
        {
            Editors = new Dictionary<ActivityInfo, Type>();
        }

        /// <summary>
        /// The width of the action settings dialog. Has no effect if the plugin does not call
        /// UiEngine.ShowActionSettings.
        /// </summary>
        public virtual int DefaultWindowWidth
        {
            get
            {
                return 0; // 0 means use default
            }
        }

        /// <summary> The height of the action settings dialog. Has no effect if the plugin
        /// does not call UiEngine.ShowActionSettings.
        /// </summary>
        public virtual int DefaultWindowHeight
        {
            get
            {
                return 0; // 0 means use default
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets the highest resolution action icon
        /// available, resize to 16x16. Required.
        /// </summary>
        /// <returns>16x16 icon.</returns>
        public abstract Icon ActionIcon16 { get; }

        /// <summary>
        /// When overridden in a derived class, gets the highest resolution action icon
        /// available, resize to 32x32. Required.
        /// </summary>
        /// <returns>32x32 icon.</returns>
        public abstract Icon ActionIcon32 { get; }

        /// <summary>
        /// When overridden in a derived class, gets the highest resolution action icon
        /// available, resize to 48x48. Required.
        /// </summary>
        /// <returns>48x48 icon.</returns>
        public abstract Icon ActionIcon48 { get; }

        /// <summary>
        /// When overridden in a derived class, gets the highest resolution action icon
        /// available, resize to 64x64. Required.
        /// </summary>
        /// <returns>64x64 icon.</returns>
        public abstract Icon ActionIcon64 { get; }

        /// <summary>
        /// Keyed by ActivityInfo, so lookups depend on that type's equality; AddEditor throws on a
        /// duplicate activity.
        /// </summary>
        public Dictionary<ActivityInfo, Type> Editors { get; private set; }
        public void AddEditor(ActivityInfo activity, Type editor)
        {
            Editors.Add(activity, editor);
        }
        /// <summary>
        /// Returns null for a null or unregistered activity instead of throwing.
        /// </summary>
        public Type GetEditor(ActivityInfo info)
        {
            if (info == null || !Editors.ContainsKey(info))
                return null;
            return Editors[info];
        }
        public ActionInfo Info { get; set; }

        public AmPresentation Presentation { get; set; }

        /// <summary>
        /// Without a host callback this yields an empty list. Otherwise the host's
        /// newline-separated names are split, blank lines dropped, and the default session name
        /// appended if absent, so a non-empty host reply always includes the default.
        /// </summary>
        public IEnumerable<string> SessionNames
        {
            get
            {
                if (Presentation.Callback == null)
                    return new string[0];

                string data = Presentation.Callback.GetSessionNames(Info.Plugin.GetActionId(Info));
                // An empty host reply returns no names at all, not even the default session.
                if (string.IsNullOrEmpty(data))
                    return new string[0];

                List<string> names = new List<string>(
                    data.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
                if (!names.Contains(Info.DefaultSessionName))
                    names.Add(Info.DefaultSessionName);
                return names;
            }
        }

        public bool IsDefaultSession(AmlParam p)
        {
            return Info.IsDefaultSession(p);
        }

        public string GetSessionName(AmlParam p)
        {
            return Info.GetSessionName(p);
        }

        public void SetSessionName(AmlParam p, string sessionName)
        {
            Info.SetSessionName(p, sessionName);
        }

        /// <summary>
        /// Decrypt a parameter.
        /// </summary>
        /// <param name="encrypted">Encrypted data</param>
        /// <returns>Plain text data</returns>
        public string Decrypt(string encrypted)
        {
            // Uses the action's own passphrase; see the two-argument overload for failure
            // behaviour.
            return Decrypt(encrypted, Info.CryptPassphrase);
        }

        /// <summary>
        /// Decrypt a parameter.
        /// </summary>
        /// <param name="encrypted">Encrypted data</param>
        /// <param name="passphrase">Passphrase for decryption</param>
        /// <returns>Plain text data</returns>
        public string Decrypt(string encrypted, string passphrase)
        {
            // No callback means decryption cannot happen, so this throws rather than returning the
            // input.
            if (Presentation.Callback == null)
                throw new DecryptionException();

            string result = String.Empty;
            try
            {
                // A false return from the host means the value was not decryptable with this
                // passphrase, and the input is handed back unchanged rather than treated as an
                // error.
                if (!Presentation.Callback.DecryptParameter(encrypted, ref result, passphrase))
                    return encrypted;
            }
            catch (COMException comEx)
            {
                // Only the bad-expression HRESULT is translated; any other COM failure is rethrown
                // with its original stack.
                if (comEx.ErrorCode == unchecked((int)PlainTextContainsBadExpression))
                    throw new DecryptionException(R.ErrorDecryptedValueNotExpression);
                throw;
            }
            catch (System.Runtime.InteropServices.SEHException)
            {
                // A native fault inside the host call is reported with the same bad-expression
                // message.
                throw new DecryptionException(R.ErrorDecryptedValueNotExpression);
            }

            return result;
        }

        /// <summary>
        /// Encrypt a parameter.
        /// </summary>
        /// <param name="decrypted">Plain text data</param>
        /// <returns>Encrypted data</returns>
        public string Encrypt(string decrypted)
        {
            return Encrypt(decrypted, Info.CryptPassphrase);
        }

        /// <summary>
        /// Encrypt a parameter.
        /// </summary>
        /// <param name="decrypted">Plain text data</param>
        /// <param name="passphrase">Passphrase for encryption</param>
        /// <returns>Encrypted data</returns>
        public string Encrypt(string decrypted, string passphrase)
        {
            // Unlike Decrypt, a host refusal here always throws, so callers never receive
            // plaintext back by mistake.
            if (Presentation.Callback == null)
                throw new EncryptionException();

            string result = string.Empty;
            if (!Presentation.Callback.EncryptParameter(decrypted, passphrase, ref result))
                throw new EncryptionException();

            return result;
        }

        /// <summary>
        /// Check to see if a parameter is encrypted with a particular passphrase.
        /// </summary>
        /// <param name="encrypted">Encrypted data</param>
        /// <param name="passphrase">Passphrase for decryption</param>
        /// <returns>True if the data could be decrypted with the passphrase</returns>
        public bool IsEncrypted(string encrypted, string passphrase)
        {
            // Throws without a callback instead of reporting false, so a missing host is not read
            // as "not encrypted".
            if (Presentation.Callback == null)
                throw new DecryptionException();

            string result = null;
            return Presentation.Callback.DecryptParameter(encrypted, ref result, passphrase);
        }

        /// <summary>
        /// Raises ActionInitialize with empty event data; does nothing when there are no
        /// subscribers.
        /// </summary>
        public void RaiseActionInitialized()
        {
            if (_actionInitialize != null)
                _actionInitialize(this, new ActionInitializeEventArgs());
        }
    }

    [ComVisible(false)]
    public class ActionInitializeEventArgs : EventArgs
    {
    }

    [ComVisible(false)]
    public class ActionDestroyEventArgs : EventArgs
    {
    }
}
