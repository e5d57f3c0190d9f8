/*
 * Drives JsonViewerViewModel over one fixed JSON object named person. It covers the tree, a search
 * that ignores case and wraps around in both directions, edits that are collected by token path
 * and applied again, revert, returning a selection, refresh through an event, and the error state
 * when there is no client. Node and All flatten the tree from its root to find a node by path.
 * Search sets the search text, then runs FindNextCommand and records each hit's display name.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMate.ActionPlugin;
using AutoMate.Constructs.v11.Json;
using AutoMate.Plugins.UI.WPF.Dialogs.Json.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AutoMate.Plugins.UI.Tests
{
    public class JsonViewerTests
    {
        /// <summary>
        /// Three values contain "ann" in some case: name "Ann", tags[1] "annex" and address.city
        /// "Annapolis". zip holds the only JSON null.
        /// </summary>
        private const string Json = "{\"name\":\"Ann\",\"age\":30,\"tags\":[\"x\",\"annex\"],\"address\":{\"city\":\"Annapolis\",\"zip\":null}}";

        private class JsonClient : IJsonClient
        {
            public JToken ClientJToken { get; } = JToken.Parse(Json);
            public string ObjectName => "person";
        }

        private class Builder : IActionUIEBCallback
        {
            /// <summary>
            /// Wrapping the input in percent signs makes the builder's answer differ from its
            /// input, so the test can see that the text was replaced.
            /// </summary>
            public string LaunchExpressionBuilder(string expression) => "%" + expression + "%";
        }

        private readonly JsonViewerViewModel viewer = new JsonViewerViewModel(new JsonClient(), false);

        /// <summary>
        /// Children[0] is the root node, and Single throws unless exactly one node has the path.
        /// </summary>
        private JTokenViewModel Node(string path) => All(viewer.Children[0]).Single(n => n.Token.Path == path);

        /// <summary>
        /// Pre-order: each node comes before its descendants.
        /// </summary>
        private static IEnumerable<JTokenViewModel> All(JTokenViewModel node) => new[] { node }.Concat(node.Children.SelectMany(All));

        private string[] Search(string text, string direction, int times)
        {
            viewer.SearchText = text;
            var found = new List<string>();
            for (int i = 0; i < times; i++)
            {
                viewer.FindNextCommand.Execute(direction);
                found.Add(viewer.SearchTarget?.DisplayName);
            }
            return found.ToArray();
        }

        [Fact]
        public void LoadsTheTreeAndFindsMatchesForwardWithWrapAround()
        {
            Assert.Equal("person", viewer.RootTokenName);
            Assert.Equal(1, viewer.ExpansionLevel);
            Assert.Equal(new[] { "name", "age", "tags", "address" }, viewer.Children[0].Children.Select(c => c.DisplayName));

            // Hits come in document order: name, then tags[1] shown as [1], then city, and the
            // fourth step wraps back to name. "ANN" finds "Ann", so case is ignored.
            Assert.Equal(new[] { "name", "[1]", "city", "name" }, Search("ANN", "Forward", 4));
            Assert.True(viewer.SearchTarget.IsHighlighted);
            // Moving to the next hit clears the highlight of the previous one.
            Assert.False(Node("address.city").IsHighlighted);
        }

        [Fact]
        public void SearchesBackwardWithWrapAround()
        {
            // Going backward, the first step from the root lands on the last match, city.
            Assert.Equal(new[] { "city", "[1]", "name", "city" }, Search("ann", "Reverse", 4));
        }

        [Fact]
        public void NewSearchTextOrStartBeginsAtTheRoot()
        {
            Search("ann", "Forward", 2);
            // A null direction starts again at the root, so after name and [1] the next hit is
            // name again, not city.
            viewer.FindNextCommand.Execute(null);
            Assert.Equal("name", viewer.SearchTarget.DisplayName);

            var target = viewer.SearchTarget;
            viewer.SearchText = "annex";
            // New search text drops the target and clears its highlight.
            Assert.Null(viewer.SearchTarget);
            Assert.False(target.IsHighlighted);
        }

        [Fact]
        public void NullFindsJsonNullsAndTheRootIsNeverAResult()
        {
            Assert.Equal(new[] { "zip" }, Search("null", "Forward", 1));

            var notices = new List<bool>();
            viewer.PropertyChanged += (s, e) => { if (e.PropertyName == "IsNoResultShown") notices.Add(viewer.IsNoResultShown); };
            // The search for {4} finds no node, since the root is never a result. The no-result
            // notice is first reset to false and then raised to true.
            Assert.Equal(new string[] { null }, Search("{4}", "Forward", 1));
            Assert.Equal(new[] { false, true }, notices);
            viewer.SearchText = "";
            Assert.False(viewer.FindNextCommand.CanExecute("Forward"));
        }

        [Fact]
        public void EditedValuesAreCollectedByPathAndReapplied()
        {
            Node("address.city").DisplayValue = "Boston";
            // Edits are keyed by the token's JSON path.
            Assert.Equal(new[] { new KeyValuePair<string, string>("address.city", "Boston") }, viewer.GetSetValueCollection());

            var reopened = new JsonViewerViewModel(new JsonClient(), false);
            // The path "missing" matches no token: it stays in the collection but changes nothing
            // in the tree.
            reopened.SetEditedValuesCollection(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("address.city", "Boston"),
                new KeyValuePair<string, string>("missing", "x"),
            });

            // Children[3] of the root is address, and its first child is city.
            var city = reopened.Children[0].Children[3].Children[0];
            Assert.Equal("Boston", city.DisplayValue);
            Assert.True(city.IsEditedValue);
            // Applying an edit expands the parent of the edited node.
            Assert.True(reopened.Children[0].Children[3].IsExpanded);
            // Entries that matched no token are expected to come before the applied ones.
            Assert.Equal(new[] { "missing", "address.city" }, reopened.GetSetValueCollection().Select(p => p.Key));
        }

        [Fact]
        public void RevertRestoresTheOriginalValueAndClearsTheEdit()
        {
            var age = Node("age");
            Assert.False(age.RevertChangesCommand.CanExecute(null));

            age.DisplayValue = "31";
            Assert.True(age.RevertChangesCommand.CanExecute(null));
            age.RevertChangesCommand.Execute(null);

            // The number 30 is restored as its text, "30".
            Assert.Equal("30", age.DisplayValue);
            Assert.False(age.IsEditedValue);
            Assert.Empty(viewer.GetSetValueCollection());
        }

        [Fact]
        public void ReturnsTheSelectedPathAndAsksToClose()
        {
            // An argument that is not a JToken is ignored: no path is set and the window is not
            // asked to close.
            viewer.ReturnSelectionCommand.Execute("not a token");
            Assert.Equal(string.Empty, viewer.SelectedJTokenPath);
            Assert.False(viewer.CloseParentWindow);

            viewer.ReturnSelectionCommand.Execute(Node("tags[1]").Token);

            Assert.Equal("tags[1]", viewer.SelectedJTokenPath);
            Assert.True(viewer.CloseParentWindow);
        }

        [Fact]
        public void RefreshAsksForTheObjectByName()
        {
            string requested = null;
            // The handler receives ObjectName and WindowHandle, which the test joins as
            // "person@7".
            viewer.WindowHandle = 7;
            viewer.RefreshJsonClientRequested += (name, handle) => requested = name + "@" + handle;

            viewer.RefreshCommand.Execute(null);

            Assert.Equal("person@7", requested);
        }

        [Fact]
        public void NextAfterARefreshSearchesTheNewTree()
        {
            // The handler loads a new client, so the tree is rebuilt from new nodes.
            viewer.RefreshJsonClientRequested += (name, handle) => viewer.LoadContext(new JsonClient(), false);
            Search("ann", "Forward", 1);

            viewer.RefreshCommand.Execute(null);
            viewer.FindNextCommand.Execute("Forward");

            // Node reads the new tree, so the hit is a new node. The search also restarted,
            // because otherwise the next step after name would have been [1].
            Assert.Same(Node("name"), viewer.SearchTarget);
            Assert.True(viewer.SearchTarget.IsHighlighted);
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 2)]
        public void WithoutAClientNothingLoadsAndTheErrorIsKept(bool sessionNotFound, int errorLevel)
        {
            var empty = new JsonViewerViewModel(null, sessionNotFound);

            Assert.Empty(empty.Children);
            // A missing session gives error level 1, and a missing client otherwise gives 2.
            Assert.Equal(errorLevel, empty.ErrorLevel);
            Assert.False(empty.RefreshCommand.CanExecute(null));
        }

        [Fact]
        public void ExpressionBuilderReplacesTheSelectedText()
        {
            var name = Node("name");
            name.SelectedText = "Ann";

            viewer.LaunchExpressionBuilderCommand.Execute(name);
            // With no expression builder callback set, the selected text stays as it is.
            Assert.Equal("Ann", name.SelectedText);

            viewer.IActionUIEBCallback = new Builder();
            viewer.LaunchExpressionBuilderCommand.Execute(name);
            Assert.Equal("%Ann%", name.SelectedText);
        }
    }
}
