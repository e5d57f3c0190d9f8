/*
 * Backs a JSON viewer dialog. LoadContext wraps the client's root JToken in one JTokenViewModel
 * tree held in Children, or records an ErrorLevel when there is no client. Search walks that tree
 * in pre-order, forward or backward from the highlighted SearchTarget, wrapping once to the root
 * and pulsing IsNoResultShown when nothing is found; changing SearchText or reloading drops the
 * target. Edited values pass in and out as path/value pairs through the shared
 * _IncomingPathValueCollection. Commands raise a refresh event, record a chosen path and pulse
 * CloseParentWindow, or send a node's selected text to the expression-builder callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AutoMate.ActionPlugin;
using AutoMate.Constructs.v11.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AutoMate.Plugins.UI.WPF.Dialogs.Json.ViewModels
{
    public class JsonViewerViewModel : INotifyPropertyChanged
    {
        #region Delegate

        /// <summary>
        /// Handlers receive RootTokenName and WindowHandle when RefreshCommand runs.
        /// </summary>
        public delegate void RefreshJsonClientRequestedDelegate(string jsonObjectName, nint WindowHandle);

        #endregion // Delegate

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonViewerViewModel"/> class.
        /// </summary>
        /// <param name="jsonClient">The <see cref="IJsonClient"/> representing a Json object.</param>
        public JsonViewerViewModel(IJsonClient jsonClient, bool sessionNotFound)
        {
            // These defaults are set before LoadContext, which fills RootTokenName and the tree.
            SelectedJTokenPath = string.Empty;
            WindowHandle = 0;

            SelectType = JsonSelectType.Null;
            PickerMode = JsonPickerMode.Null;

            LoadContext(jsonClient, sessionNotFound);
        }

        /// <summary>
        /// Only LaunchExpressionBuilderCommand reads this callback; while it is null that command
        /// does nothing.
        /// </summary>
        public IActionUIEBCallback? IActionUIEBCallback { private get; set; } 
        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// Gets the children JTokenViewModel.
        /// </summary>
        public ObservableCollection<JTokenViewModel> Children { get; } = new ObservableCollection<JTokenViewModel>();

        /// <summary>
        /// Set only through SetExpansionLevel, which LoadContext calls with 1 after building a
        /// tree.
        /// </summary>
        private int _ExpansionLevel;

        /// <summary>
        /// Gets or sets the <see cref="JTokenViewModel"/> expansion level.
        /// </summary>
        public int ExpansionLevel
        {
            get { return _ExpansionLevel; }
            set
            {
                _ExpansionLevel = value; RaisePropertyChanged("ExpansionLevel");
            }
        }

        /// <summary>
        /// Pulsed from false to true by RequestWindowClose after ReturnSelectionCommand has stored
        /// SelectedJTokenPath, so the path is ready when the change is observed.
        /// </summary>
        private bool _CloseParentWindow = false;

        /// <summary>
        /// Gets or sets a value indicating whether to close closing window.
        /// </summary>
        public bool CloseParentWindow
        {
            get { return _CloseParentWindow; }
            set
            {
                _CloseParentWindow = value;
                RaisePropertyChanged("CloseParentWindow");
            }
        }

        /// <summary>
        /// Pulsed by ShowNoResult when a search from the root finds nothing; nothing here sets it
        /// back to false for good.
        /// </summary>
        private bool _IsNoResultShown = false;

        /// <summary>
        /// Gets or sets a value indicating whether the "no result" notice is shown.
        /// </summary>
        public bool IsNoResultShown
        {
            get { return _IsNoResultShown; }
            set
            {
                _IsNoResultShown = value;
                RaisePropertyChanged("IsNoResultShown");
            }
        }

        /// <summary>
        /// Get or sets the window handle to return to.
        /// </summary>
        public nint WindowHandle { get; set; }

        /// <summary>
        /// Gets the string containing the "Selected Json Path".
        /// </summary>
        public string SelectedJTokenPath { get; private set; }

        /// <summary>
        /// Gets the current JsonObject name.
        /// </summary>
        public string RootTokenName { get; private set; }

        /// <summary>
        /// Gets or sets the 'Json Client' picker mode.
        /// </summary>
        public JsonPickerMode PickerMode { get; set; }

        /// <summary>
        /// Gets or sets the picker select type.
        /// </summary>
        public JsonSelectType SelectType { get; set; }

        /// <summary>
        /// Set by LoadContext: 0 when a client was given, 1 when there was no client and
        /// sessionNotFound was true, 2 when there was no client otherwise.
        /// </summary>
        private int _ErrorLevel;

        /// <summary>
        /// Gets or sets the error level to display.
        /// </summary>
        public int ErrorLevel
        {
            get { return _ErrorLevel; }
            set
            {
                _ErrorLevel = value;
                RaisePropertyChanged("ErrorLevel");
            }
        }
        #endregion // Public Properties

        #region Search-related Properties

        /// <summary>
        /// The node highlighted by the last successful search. While it is null, the next search
        /// starts from the root; otherwise the search continues from it.
        /// </summary>
        private JTokenViewModel _SearchTarget = null!;

        /// <summary>
        /// Gets or sets the current search target.
        /// </summary>
        public JTokenViewModel SearchTarget
        {
            get { return _SearchTarget; }
            set
            {
                _SearchTarget = value;
                RaisePropertyChanged("SearchTarget");
            }
        }

        private string? _SearchText;

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string? SearchText
        {
            get { return _SearchText; }
            set
            {
                // Null is stored as an empty string, so IsMatch can call ToLowerInvariant on it;
                // SearchCommandCanExecute still blocks searching with empty text.
                _SearchText = value ?? string.Empty;
                if (SearchTarget != null)
                {
                    SearchTarget.IsHighlighted = false;
                }
                SearchTarget = null;// reset search target if search text has been changed
                RaisePropertyChanged("SearchText");
            }
        }

        #endregion // Search-related Properties

        #region Public Methods
        /// <summary>
        /// Initializes this <see cref="JsonViewerViewModel"/> instance. (Also loads all child <see cref="JTokenViewModel"/>s 
        /// from the <param name="jsonClient"></param> parameter collection recursively). Refreshes <see cref="JTokenViewModel"/>
        /// collection in the 'Json Viewer' to be that of the <param name="jsonClient"></param> parameter.
        /// </summary>
        /// <param name="jsonClient">The <see cref="IJsonClient"/> representing a Json object.</param>
        public void LoadContext(IJsonClient jsonClient, bool sessionNotFound)
        {
            // Reloading discards the old tree and error state before deciding what to show.
            Children.Clear();
            SearchTarget = null;// the old tree's target is gone with it
            RootTokenName = String.Empty;
            ErrorLevel = 0;
            // A null client leaves Children empty and only sets ErrorLevel, so the search and
            // refresh commands cannot execute.
            if (jsonClient != null)
            {
                if (jsonClient.ClientJToken != null)
                {
                    // The root gets a null parent, and its constructor builds every descendant
                    // recursively. Search relies on this parentless root to stop climbing, and on
                    // Children holding at most this one node.
                    Children.Add(new JTokenViewModel(jsonClient.ClientJToken, null!));
                }
                RootTokenName = jsonClient.ObjectName;
                SetExpansionLevel(1);
            }
            else
            {
                if (sessionNotFound)
                {
                    ErrorLevel = 1;
                }
                else
                {
                    ErrorLevel = 2;
                }
            }
        }
        /// <summary>
        /// Shared by both methods below. SetEditedValuesCollection copies the incoming pairs here
        /// and removes each one as it is applied. GetSetValueCollection appends the tree's edited
        /// pairs without clearing, so its result also holds pairs that matched no node.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _IncomingPathValueCollection = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Returns the shared list itself. The root's own GetSetValueCollection adds a (Token.Path,
        /// DisplayValue) pair for each edited node, parents before children.
        /// </summary>
        public List<KeyValuePair<string, string>>? GetSetValueCollection()
        {
            foreach (JTokenViewModel child in Children)
            {
                List<KeyValuePair<string, string>> childPairs = child.GetSetValueCollection();
                _IncomingPathValueCollection.AddRange(childPairs);
            }
            return _IncomingPathValueCollection;
        }

        public void SetEditedValuesCollection(List<KeyValuePair<string, string>> pathValueCollection)
        {
            // Working on a copy keeps the caller's list unchanged while applied pairs are removed.
            _IncomingPathValueCollection.Clear();
            if (pathValueCollection != null)
            {
                _IncomingPathValueCollection.AddRange(pathValueCollection);
                foreach (JTokenViewModel child in Children)
                {
                    // Matches pairs against the root's own path first. A JToken at the top of its
                    // tree has an empty Path, so a pair with an empty key edits the root.
                    var itemsToProcess = _IncomingPathValueCollection.Where(e => e.Key == child.Token.Path).ToList();

                    foreach (var item in itemsToProcess)
                    {
                        if (item.Key is not null)
                        {
                            // Removing an applied pair keeps the recursive pass below from
                            // applying it again; setting DisplayValue also marks the node as
                            // edited.
                            _IncomingPathValueCollection.Remove(item);
                            child.DisplayValue = item.Value;
                        }
                    }
                    // Hands the remaining pairs to the tree, which applies them by path and
                    // expands the ancestors of edited nodes. For example, ("a.b", "5") skips the
                    // root, sets node a.b to "5" and expands its parent.
                    child.SetEditedValuesCollection(_IncomingPathValueCollection);
                }
            }
        }
        /// <summary>
        /// Resets the <see cref="ExpansionLevel"/> property with the provided value.
        /// </summary>
        /// <param name="level">The <see cref="ExpansionLevel"/> level.</param>
        private void SetExpansionLevel(int level)
        {
            ExpansionLevel = 0;// updating a value to 0 and then back to the desired value (ensures TreeView refreshes bindings).
            ExpansionLevel = level;
        }

        /// <summary>
        /// Requests the window close.
        /// </summary>
        private void RequestWindowClose()
        {
            CloseParentWindow = false;// updating a value to false and then back to true (ensures TreeView refreshes bindings).
            CloseParentWindow = true;
        }

        #region Search-related Methods

        /// <summary>
        /// Finds one match in pre-order. From the root, forward starts at the root and backward
        /// starts at its deepest last node. With a highlighted target, forward searches the
        /// target's subtree and then later siblings up the tree, and backward searches earlier
        /// nodes via FindPreviousLateral. IsMatch counts the root as a match so the walk stops
        /// there, and the root is then treated as no result.
        /// </summary>
        protected virtual void PerformSearch(bool isPrevious)
        {
            bool searchFromRoot = true;
            JTokenViewModel matchingViewModel = null!;
            JTokenViewModel nextStep = null!;
            if (SearchTarget != null)
            {
                nextStep = SearchTarget;
                searchFromRoot = false;
            }
            // Call from the root
            if (nextStep == null)
            {
                if (isPrevious == true)
                {
                    // Backward from the root begins at the very last node in pre-order, which must
                    // be checked itself because the lateral walk only checks nodes before it.
                    nextStep = GetTheLowestJTokenViewModel(Children[0]);
                    if (IsMatch(nextStep) == true)
                    {
                        matchingViewModel = nextStep;
                    }
                }
                else
                {
                    nextStep = Children[0];
                }
            }
            if (matchingViewModel == null)
            {
                if (isPrevious == false)
                {
                    // Forward searches descendants before siblings, matching pre-order.
                    matchingViewModel = FindNext(nextStep);
                }

                if (matchingViewModel == null)
                {
                    // The root has no parent, so a forward search from the root ends after
                    // FindNext.
                    if (nextStep.Parent != null)
                    {
                        matchingViewModel = isPrevious == true ? FindPreviousLateral(nextStep) : FindNextLateral(nextStep);
                    }
                }
            }
            if (SearchTarget != null)
            {
                SearchTarget.IsHighlighted = false;
                SearchTarget = null;// reset search target to the new match
            }
            // Reaching the root counts as no match. When the search began at a target, the repeat
            // call below starts from the root, because SearchTarget was just cleared, which gives
            // one wrap-around and no endless recursion.
            if (matchingViewModel != null && matchingViewModel != Children[0])
            {
                SearchTarget = matchingViewModel;
                SearchTarget.IsHighlighted = true;
            }
            else
            {
                if (searchFromRoot == false)
                {
                    PerformSearch(isPrevious);
                }
                else
                {
                    // A search that began at the root and found nothing pulses the notice.
                    ShowNoResult();
                }
            }
        }

        private void ShowNoResult()
        {
            // Going through false makes the change visible even when the notice was already true.
            IsNoResultShown = false;
            IsNoResultShown = true;
        }

        /// <summary>
        /// Returns the first descendant of jTokenVM in pre-order that matches, or null; jTokenVM
        /// itself is not checked.
        /// </summary>
        protected virtual JTokenViewModel? FindNext(JTokenViewModel jTokenVM)
        {
            JTokenViewModel nextMatch = null!;
            JTokenViewModel childsParent = jTokenVM;
            for (int i = 0; i < childsParent.Children.Count; i++)
            {
                nextMatch = IsMatch(childsParent.Children[i]) == true ? childsParent.Children[i] : FindNext(childsParent.Children[i]);
                if (nextMatch != null)
                {
                    break;
                }
            }
            return nextMatch;
        }

        /// <summary>
        /// Checks each later sibling and its subtree in order, then repeats from the parent. It
        /// returns null once the parentless root is reached, without checking the root.
        /// </summary>
        protected virtual JTokenViewModel? FindNextLateral(JTokenViewModel jTokenVM)
        {
            JTokenViewModel nextMatch = null!;
            var childsParent = jTokenVM;
            if (childsParent.Parent != null)
            {
                var parent = childsParent.Parent;
                var childIndex = parent.Children.IndexOf(childsParent);
                for (var i = childIndex + 1; i < parent.Children.Count; i++)
                {
                    nextMatch = IsMatch(parent.Children[i]) == true ? parent.Children[i] : FindNext(parent.Children[i]);
                    if (nextMatch != null)
                    {
                        break;
                    }
                }
                if (nextMatch == null)
                {
                    nextMatch = FindNextLateral(parent);
                }
            }
            return nextMatch;
        }

        /// <summary>
        /// Its only caller passes a node that is already known not to match. For a node with a
        /// parent, the FindPreviousLateral result replaces any self match, so this continues the
        /// backward walk from that node.
        /// </summary>
        protected virtual JTokenViewModel FindPrevious(JTokenViewModel jTokenVM)
        {
            JTokenViewModel matchingObject = null!;
            var childViewModel = jTokenVM;
            if (IsMatch(childViewModel) == true)
            {
                matchingObject = childViewModel;
            }
            if (childViewModel.Parent != null)
            {
                matchingObject = FindPreviousLateral(childViewModel);
            }
            return matchingObject;
        }

        /// <summary>
        /// Walks in reverse pre-order. The node just before jTokenVM is the deepest last node under
        /// the nearest earlier sibling, or the parent when there is no earlier sibling. The
        /// recursive call continues backward from that deepest node through its earlier siblings
        /// and ancestors.
        /// </summary>
        protected virtual JTokenViewModel? FindPreviousLateral(JTokenViewModel jTokenVM)
        {
            JTokenViewModel nextMatch = null!;
            var childsParent = jTokenVM;
            if (childsParent.Parent != null)
            {
                var parent = childsParent.Parent;
                var childIndex = parent.Children.IndexOf(childsParent);
                JTokenViewModel next = null!;
                for (var i = childIndex; i > 0; i--)
                {
                    next = GetTheLowestJTokenViewModel(parent.Children[i - 1]);
                    nextMatch = IsMatch(next) == true ? next : FindPreviousLateral(next);
                    if (nextMatch != null)
                    {
                        break;
                    }
                }
                if (nextMatch == null)
                {
                    // Checking the parent after its children keeps reverse pre-order, and reaching
                    // the root ends the walk because IsMatch treats the root as a match.
                    nextMatch = IsMatch(parent) == true ? parent : FindPrevious(parent);
                }
            }

            return nextMatch;
        }

        /// <summary>
        /// A case-insensitive substring test on DisplayName or DisplayValue; for example, "NA"
        /// matches the name "name". Text equal to "null" in any case also matches nodes whose
        /// DisplayValue is null, which GetValue gives for JSON nulls.
        /// </summary>
        protected virtual bool IsMatch(JTokenViewModel jTokenVM)
        {
            if (jTokenVM != null)
            {
                // Containing Json dictionary can't count as search result - all objects get their child objects as search result.
                if (jTokenVM == Children[0])
                {
                    return true;
                }
                // This checks for null values
                if (SearchText.ToLowerInvariant() == "null" && jTokenVM.DisplayValue is null)
                {
                    return true;
                }
                if ((jTokenVM.DisplayName != null && jTokenVM.DisplayName.ToLowerInvariant().Contains(SearchText.ToLowerInvariant())) || (jTokenVM.DisplayValue != null && jTokenVM.DisplayValue.ToLowerInvariant().Contains(SearchText.ToLowerInvariant())))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the last child down to a leaf, which is the last node of this subtree in
        /// pre-order; a node without children returns itself.
        /// </summary>
        protected virtual JTokenViewModel GetTheLowestJTokenViewModel(JTokenViewModel jTokenVM)
        {
            if (jTokenVM.Children.Count > 0)
            {
                return GetTheLowestJTokenViewModel(jTokenVM.Children[jTokenVM.Children.Count - 1]);
            }
            else
            {
                return jTokenVM;
            }
        }
        #endregion // Search-related Methods
        #endregion // Public Methods

        #region Events
        /// <summary>
        /// This class only raises the request; the tree changes only when LoadContext is called
        /// again.
        /// </summary>
        public event RefreshJsonClientRequestedDelegate? RefreshJsonClientRequested;

        protected void RaiseRefreshJsonClientRequested()
        {
            RefreshJsonClientRequested?.Invoke(this.RootTokenName, this.WindowHandle);
        }

        public delegate void ReturnSelectionRequestedDelegate(string path);

        public event ReturnSelectionRequestedDelegate? ReturnSelectionRequested;

        protected void RaiseReturnSelectionRequested(string path)
        {
            ReturnSelectionRequested?.Invoke(path);
        }
        #endregion // Events

        #region Commands
        private RelayCommand? _RefreshCommand;

        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                        (param) => this.RefreshCommandExecuted(param),
                        (param) => this.RefreshCommandCanExecute(param));
                }
                return _RefreshCommand;
            }
        }

        protected void RefreshCommandExecuted(object? parameter)
        {
            this.RaiseRefreshJsonClientRequested();
        }

        /// <summary>
        /// Refresh needs a loaded tree and a non-empty RootTokenName from the client.
        /// </summary>
        protected bool RefreshCommandCanExecute(object? parameter)
        {
            return Children.Count > 0 && !string.IsNullOrEmpty(RootTokenName);
        }

        private RelayCommand? _ReturnSelectionCommand;
        public ICommand ReturnSelectionCommand
        {
            get
            {
                if (_ReturnSelectionCommand == null)
                {
                    _ReturnSelectionCommand = new RelayCommand(
                        (param) => this.ReturnSelectionCommandExecuted(param));
                }
                return _ReturnSelectionCommand;
            }
        }

        /// <summary>
        /// Only a JToken parameter is used; its Path, such as "items[0].name", becomes
        /// SelectedJTokenPath before the close pulse.
        /// </summary>
        protected void ReturnSelectionCommandExecuted(object? parameter)
        {
            var jToken = parameter as JToken;
            if (jToken != null)
            {
                SelectedJTokenPath = jToken.Path;
                RequestWindowClose();
            }
        }

        #region Search-related Commands

        private RelayCommand? _FindNextCommand;

        public ICommand FindNextCommand
        {
            get
            {
                if (_FindNextCommand == null)
                {
                    _FindNextCommand = new RelayCommand(
                        (param) => this.FindNextCommandExecuted(param),
                        (param) => this.SearchCommandCanExecute(param));
                }
                return _FindNextCommand;
            }
        }
        /// <summary>
        /// "Reverse" searches backward and "Forward" continues from the current target. Anything
        /// else, including null, clears the target so the search restarts from the root. The flag
        /// makes SearchCommandCanExecute return false while the search runs.
        /// </summary>
        protected void FindNextCommandExecuted(object? parameter)
        {
            this._CurrentlySearching = true;
            var searchingDirection = "Start";
            bool isPrevious = false;
            if (parameter != null)
            {
                searchingDirection = parameter.ToString();
            }
            switch (searchingDirection)
            {
                case "Reverse":
                    isPrevious = true;
                    break;
                case "Forward":
                    break;
                default:
                    if (SearchTarget != null)
                    {
                        SearchTarget.IsHighlighted = false;
                        SearchTarget = null;// reset search target back to null for new search
                    }
                    break;
            }
            PerformSearch(isPrevious);
            _CurrentlySearching = false;
        }

        /// <summary>
        /// Searching needs no search in progress, a root node (PerformSearch reads Children[0]) and
        /// non-empty text.
        /// </summary>
        protected bool SearchCommandCanExecute(object? parameter)
        {
            return !_CurrentlySearching && Children.Count > 0 && !string.IsNullOrEmpty(SearchText);
        }

        private RelayCommand? _ClearSearchCommand;
        public ICommand ClearSearchCommand
        {
            get
            {
                if (_ClearSearchCommand == null)
                {
                    _ClearSearchCommand = new RelayCommand(
                        (param) => this.ClearSearchCommandExecuted(param));
                }
                return _ClearSearchCommand;
            }
        }

        /// <summary>
        /// Going through the SearchText setter also removes the highlight and the target.
        /// </summary>
        protected void ClearSearchCommandExecuted(object? parameter)
        {
            SearchText = string.Empty;
        }
        #endregion // Search-related Commands

        #region Expression Editor Commands
        bool _CurrentlySearching = false;// used to enable/disable UI during search operations.

        private RelayCommand? m_LaunchExpressionBuilderCommand;

        public ICommand LaunchExpressionBuilderCommand
        {
            get
            {
                if (m_LaunchExpressionBuilderCommand == null)
                {
                    m_LaunchExpressionBuilderCommand = new RelayCommand(
                        (param) => this.LaunchExpressionBuilderCommandExecuted(param));
                }
                return m_LaunchExpressionBuilderCommand;
            }
        }

        /// <summary>
        /// The callback receives the node's SelectedText, and its result replaces that text, which
        /// raises the change notice; any other parameter type does nothing.
        /// </summary>
        protected void LaunchExpressionBuilderCommandExecuted(object? parameter)
        {
            JTokenViewModel? viewModel = parameter as JTokenViewModel;
            if (viewModel != null)
            {
                if (this.IActionUIEBCallback != null)
                {
                    viewModel.SelectedText = this.IActionUIEBCallback.LaunchExpressionBuilder(viewModel.SelectedText);
                }
            }
        }

        #endregion // Expression Editor Commands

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
