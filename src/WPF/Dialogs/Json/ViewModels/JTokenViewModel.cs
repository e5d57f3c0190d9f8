using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AutoMate.Constructs.v11.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AutoMate.Plugins.UI.WPF.Dialogs.Json.ViewModels
{
    /// <summary>
    /// Wraps one JToken as a tree node. Children are built eagerly in the constructor, so the whole
    /// subtree exists once the root is constructed, and Parent links back up for search and path
    /// work.
    /// </summary>
    public class JTokenViewModel : INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JTokenViewModel"/> class. 
        /// (Also loads all child <see cref="JTokenViewModel"/>s from the <see cref="JToken"/> collection recursively).
        /// </summary>
        /// <param name="jToken">The <see cref="JToken"/> instance.</param>
        /// <param name="parent">The <see cref="JTokenViewModel"/> parent.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="jToken"/> is <c>null</c>.</exception>
        public JTokenViewModel(JToken jToken, JTokenViewModel parent)
        {
            Token = jToken ?? throw new ArgumentNullException("jToken");
            DisplayName = GetName(jToken);
            // The original value is captured once at construction. Revert restores this text, not
            // the current contents of the token.
            _OriginalValue = GetValue(jToken);
            // Assigning the backing field rather than DisplayValue avoids raising change
            // notification and keeps IsEditedValue false for a freshly loaded node.
            _DisplayValue = _OriginalValue;
            Parent = parent;
            foreach (var child in jToken.Children())
            {
                // Handle 'Json.JProperty' objects holding a single value (mimic 'Json.JProperty' treeview node style.)
                if ((child.Type == JTokenType.Property) && child.HasValues && (child.Children().Count() == 1))
                {
                    // A property with exactly one child is replaced by its value token, so the
                    // node shows the value directly. GetName still reports the property name,
                    // because it walks up from the value to the JProperty.
                    Children.Add(new JTokenViewModel(child.First, this));
                }
                else
                {
                    Children.Add(new JTokenViewModel(child, this));
                }
            }
        }

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets the children <see cref="JTokenViewModel"/>s.
        /// </summary>
        public ObservableCollection<JTokenViewModel> Children { get; } = new ObservableCollection<JTokenViewModel>();

        /// <summary>
        /// Gets the parent <see cref="JTokenViewModel"/>.
        /// </summary>
        public JTokenViewModel Parent { get; private set; }

        /// <summary>
        /// Gets the original <see cref="JToken"/> instance.
        /// </summary>
        public JToken Token { get; private set; }

        /// <summary>
        /// Gets the display name. (Property name if this is a value holder.)
        /// </summary>
        public string DisplayName { get; private set; }

        private string _DisplayValue = null!;

        /// <summary>
        /// Gets the display value. (Property value if this is a value holder.)
        /// </summary>
        public string DisplayValue
        {
            get { return _DisplayValue; }
            set
            {
                _DisplayValue = value;
                RaisePropertyChanged("DisplayValue");
                // Any assignment marks the node as edited, even if the text is unchanged. Revert
                // therefore has to clear the flag after restoring the original value.
                IsEditedValue = true;
            }
        }

        /// <summary>
        /// Gets the original value of this <see cref="JToken"/> value.
        /// </summary>
        private string _OriginalValue = null!;
        private const string NullString = null;

        private string _SelectedText = null!;

        /// <summary>
        /// Gets or sets the selected text.
        /// </summary>
        public string SelectedText
        {
            get { return _SelectedText; }
            set
            {
                _SelectedText = value;
                RaisePropertyChanged("SelectedText");
            }
        }

        private bool _IsEditedValue = false;

        /// <summary>
        /// Gets a value that indicates whether this is an edited value.
        /// </summary>
        public bool IsEditedValue
        {
            get { return _IsEditedValue; }
            private set
            {
                _IsEditedValue = value;
                RaisePropertyChanged("IsEditedValue");
            }
        }

        /// <summary>
        /// Gets the type of <see cref="JToken"/> text selection to make when session value expression is inserted. 
        /// </summary>
        public JsonSelectType SelectType
        {
            get
            {
                switch (Token.Type)
                {
                    case JTokenType.Array:
                        return JsonSelectType.All;
                    case JTokenType.Object:
                        return JsonSelectType.Object;
                    default:
                        return JsonSelectType.Value;
                }
            }
        }

        private bool _IsExpanded = false;

        /// <summary>
        /// Gets or sets a value that indicates whether this <see cref="JTokenViewModel"/> is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                _IsExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        private bool _IsHighlighted = false;

        /// <summary>
        /// Gets or sets a value that indicates whether this <see cref="JTokenViewModel"/> is highlighted. Highlighting
        /// is used during search.
        /// </summary>
        public bool IsHighlighted
        {
            get { return _IsHighlighted; }
            set
            {
                _IsHighlighted = value;
                RaisePropertyChanged("IsHighlighted");
            }
        }
        #endregion // Public Properties

        #region Internal Methods

        /// <summary>
        /// Returns a collection of path and value KeyValuePairs that have been edited.
        /// </summary>
        /// <returns></returns>
        internal List<KeyValuePair<string, string>> GetSetValueCollection()
        {
            // Collects pairs depth-first, parent before children, covering only nodes whose
            // IsEditedValue is true.
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            if (IsEditedValue)
            {
                // Token.Path is the key, so edits are tracked by JSON path.
                // SetEditedValuesCollection later matches on these same paths.
                pairs.Add(new KeyValuePair<string, string>(Token.Path, DisplayValue));
            }
            foreach (JTokenViewModel child in Children)
            {
                List<KeyValuePair<string, string>> childPairs = child.GetSetValueCollection();
                pairs.AddRange(childPairs);
            }
            return pairs;
        }

        /// <summary>
        /// Sets IsEditedValue to <c>true</c> and sets the DisplayValue of all JTokenViewMode objects for which the key is found in 
        /// the paramter collection.
        /// </summary>
        /// <param name="pathValueCollection">A collection of path and value KeyValuePairs. Used to set IsEditedValue == <c>true</c>.</param>
        internal void SetEditedValuesCollection(List<KeyValuePair<string, string>> pathValueCollection)
        {
            foreach (JTokenViewModel child in Children)
            {
                // ToList copies the matches so that removing them from pathValueCollection inside
                // the loop does not change the sequence being enumerated.
                var itemsToProcess = pathValueCollection.Where(e => e.Key == child.Token.Path).ToList();

                foreach (var item in itemsToProcess)
                {
                    if (item.Key is not null)
                    {
                        child.DisplayValue = item.Value;
                        // Applied pairs are removed from the shared list, so deeper levels scan
                        // fewer items. A duplicate path is applied once per occurrence, and the
                        // last value wins.
                        pathValueCollection.Remove(item);
                        // Any node that receives an edit in a child is expanded, so edited values
                        // end up visible.
                        if(IsExpanded == false) { 
                            IsExpanded= true;

                        }
                    }
                }

                // Recursively set all children.
                child.SetEditedValuesCollection(pathValueCollection);

                //Expand parents if child is expanded to retain structure.

                if(IsExpanded == false && child.IsExpanded) { 
                    // Expansion propagates upward through the recursion, so each ancestor of an
                    // edited node ends up expanded.
                    IsExpanded = true;
                }
            }
        }
        /// <summary>
        /// Gets the JSON path for the provided <see cref="JToken"/> instance.
        /// </summary>
        /// <param name="jToken">The <see cref="JToken"/> instance.</param>
        /// <returns>
        /// Returns the JSON path for the provided <see cref="JToken"/> instance.
        /// </returns>
        internal static string GetName(JToken? jToken)
        {
            if (jToken == null)
            {
                throw new ArgumentNullException("jToken");
            }
            // An array element is named by its index, for example "[2]" for the third item. This
            // check runs before the property check, so an array nested as a property value is
            // named by its index only if its parent is the array.
            if (jToken.Parent is JArray array)
            {
                return string.Format("[{0}]", array.IndexOf(jToken));
            }
            if (jToken is JProperty property)
            {
                return property.Name;
            }
            if (jToken.Parent != null)
            {
                // A value token inside a property takes the property's name through recursion. The
                // root, with no parent, gets an empty name.
                return GetName(jToken.Parent);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the value for the provided <see cref="JToken"/> instance.
        /// </summary>
        /// <param name="jToken">The <see cref="JToken"/> instance.</param>
        /// <returns>
        /// Returns the value for the provided <see cref="JToken"/> instance.
        /// </returns>
        internal static string? GetValue(JToken? jToken)
        {
            if (jToken == null)
            {
                throw new ArgumentNullException("jToken");
            }
            switch (jToken.Type)
            {
                case JTokenType.Array:
                    // Containers show a count rather than content, for example "[3]" for a
                    // three-item array and "{2}" for an object with two properties.
                    return string.Format("[{0}]", jToken.Children().Count());

                case JTokenType.Property:
                    var property = jToken as JProperty;
                    var jValue = property!.Value as JValue;
                    if (jValue != null)
                    {
                        // A JSON null yields a null display value. IsMatch relies on this when
                        // matching the search text "null".
                        if (jValue.Value is null)
                        {
                            // NOTE: (TFS 12003) Per the JTokenType.Null cases below, "Value" should be null if it's of type Json.JValueType.Null.
                            return null;
                        }

                        switch (jValue.Type)
                        {
                            case JTokenType.String:
                                // String values are quoted, so the text "5" shows as "5" in quotes
                                // and the number 5 shows without quotes.
                                return string.Format("\"{0}\"", jValue.Value);
                            case JTokenType.Null:
                                return null;
                        }

                        return jValue.Value!.ToString();
                    }
                    // An empty string is returned when a property holds a container rather than a
                    // JValue.
                    return string.Empty;

                case JTokenType.Object:
                    return string.Format("{{{0}}}", jToken.Children().Count());

                case JTokenType.Null:
                    return null;

                default:
                    return jToken.ToString();
            }
        }

        #endregion // Internal Methods

        #region Commands

        private RelayCommand? _RevertChangesCommand;

        public ICommand RevertChangesCommand
        {
            get
            {
                if (_RevertChangesCommand == null)
                {
                    _RevertChangesCommand = new RelayCommand(
                        (param) => this.RevertChangesCommandExecuted(param),
                        (param) => this.RevertChangesCommandCanExecute(param));
                }
                return _RevertChangesCommand;
            }
        }

        protected void RevertChangesCommandExecuted(object? parameter)
        {
            DisplayValue = _OriginalValue;
            // IsEditedValue is cleared after the DisplayValue setter has set it back to true.
            IsEditedValue = false;
        }

        protected bool RevertChangesCommandCanExecute(object? parameter)
        {
            return IsEditedValue;
        }

        private RelayCommand? _CopyCommand;

        public ICommand CopyCommand
        {
            get
            {
                if (_CopyCommand == null)
                {
                    _CopyCommand = new RelayCommand(
                        (param) => this.CopyCommandExecuted(param),
                        (param) => this.CopyCommandCanExecute(param));
                }
                return _CopyCommand;
            }
        }

        protected void CopyCommandExecuted(object? parameter)
        {
            // The "Path" parameter copies the JSON path. Any other parameter, including null,
            // copies the token's JSON text.
            string param = parameter == null ? string.Empty : parameter.ToString();
            switch (param)
            {
                case "Path":
                    Clipboard.SetText(Token.Path);
                    break;
                default:
                    Clipboard.SetText(Token.ToString());
                    break;
            }
        }

        protected bool CopyCommandCanExecute(object? parameter)
        {
            return Token != null;
        }

        #endregion // Commands        

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event raised when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="name">The name of the property.</param> 
        protected void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion // INotifyPropertyChanged Members
    }
}
