/*
 * Presents the host's type definitions as an IDictionary from name to definition string. It stores
 * no entries itself: every read, write and removal goes to the AmPresentation given to the
 * constructor. A private lock object serialises compound steps such as check-then-add, but the
 * indexer, ContainsKey and enumeration run without it. Keys, Values, Count and CopyTo work from a
 * fresh list of names taken from the presentation, so later registrations do not alter a list
 * already returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AutoMate.Resources.Plugins;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// Provides a sort of old-style interface to the new Type definition and reading model that UI plugins must
    /// now use. Implements the IDictionary interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    class TypeDefinitionDictionary : IDictionary<string, string>
    {
        /// <summary>
        /// Shared by the locked members. C# lock is re-entrant, so nested calls such as Contains
        /// calling TryGetValue on the same thread do not deadlock.
        /// </summary>
        object _lock = new object();

        public TypeDefinitionDictionary(AmPresentation presentation)
        {
            Presentation = presentation;
        }

        AmPresentation Presentation { get; set; }

        public bool TryGetValue(string key, out string value)
        {
            lock (_lock)
            {
                // Checking existence first keeps a missing name from ever reaching
                // GetTypeDefinition and gives the usual false result with a null value.
                if (!ContainsKey(key))
                {
                    value = null;
                    return false;
                }

                value = Presentation.GetTypeDefinition(key);
            }
            return true;
        }

        public string this[string key]
        {
            get
            {
                // Unlike TryGetValue, the getter makes no existence check, so a missing name is
                // handled however GetTypeDefinition handles it.
                return Presentation.GetTypeDefinition(key);
            }
            set
            {
                // The setter registers the definition whether or not the name already exists,
                // while Add rejects an existing name.
                Presentation.RegisterTypeDefinition(key, value);
            }
        }

        public void Add(KeyValuePair<string, string> item)
        {
            Add(item.Key, item.Value);
        }

        public void Add(string key, string value)
        {
            lock (_lock)
            {
                // The check and the registration share one lock, so two Add calls through this
                // instance cannot both pass the check for the same name.
                if (ContainsKey(key))
                    throw new ArgumentException(R.ErrorNamedStringAlreadyExists);
                Presentation.RegisterTypeDefinition(key, value);
            }
        }

        public bool Remove(string key)
        {
            lock (_lock)
            {
                return Presentation.UnregisterTypeDefinition(key);
            }
        }

        public bool Remove(KeyValuePair<string, string> item)
        {
            lock (_lock)
            {
                // Removes only when both the name and its stored definition match the pair.
                if (!Contains(item))
                    return false;
                return Remove(item.Key);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                // Keys returns a copied list, so removing names inside this loop does not change
                // the sequence being walked.
                foreach (var key in Keys)
                    Remove(key);
            }
        }

        public bool ContainsKey(string key)
        {
            return Presentation.DoesTypeDefinitionExist(key);
        }

        public bool Contains(KeyValuePair<string, string> item)
        {
            string value;
            lock (_lock)
            {
                if (!ContainsKey(item.Key))
                    return false;
                if (!TryGetValue(item.Key, out value))
                    return false;
            }
            // A null value in the pair matches only a null stored definition. Otherwise ordinary
            // string equality decides.
            if (item.Value == null)
                return value == null;
            return item.Value.Equals(value);
        }

        public ICollection<string> Keys
        {
            get
            {
                lock (_lock)
                {
                    return new List<string>(Presentation.GetTypeDefinitionNames());
                }
            }
        }

        public ICollection<string> Values
        {
            get
            {
                List<string> items = new List<string>();
                lock (_lock)
                {
                    foreach (var key in Keys)
                        items.Add(this[key]);
                }
                return items;
            }
        }

        public int Count
        {
            get
            {
                // Each read rebuilds the whole name list, costing one name query plus a copy.
                return Keys.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            lock (_lock)
            {
                // The caller must supply room from arrayIndex onward. With 3 names and arrayIndex
                // 2, the array needs a length of at least 5, or an IndexOutOfRangeException is
                // thrown.
                foreach (var key in Keys)
                    array[arrayIndex++] = new KeyValuePair<string, string>(key, this[key]);
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Walks a snapshot of names but fetches each definition only when it is reached,
            // without holding the lock.
            foreach (var key in Keys)
                yield return new KeyValuePair<string, string>(key, this[key]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
