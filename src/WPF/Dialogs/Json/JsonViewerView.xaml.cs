/*
 * Code-behind for a JSON viewer that runs inside a host window reached through ParentWindow. OK
 * and Cancel set the host's DialogResult and close it. Double-clicking a tree node copies that
 * node's token text to the clipboard. Ctrl+F moves focus to the search box, and loading sets the
 * host's minimum size.
 */
using AutoMate.Plugins.UI.WPF.Controls;
using AutoMate.Plugins.UI.WPF.Dialogs.Json.ViewModels;
using AutoMate.Plugins.UI.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace AutoMate.Plugins.UI.WPF.Dialogs.Json
{
    /// <summary>
    /// Interaction logic for JsonViewerView.xaml
    /// </summary>
    public partial class JsonViewerView : PresentationBase
    {
        public JsonViewerView()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ParentWindow.DialogResult = true;
            ParentWindow.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }

        private void JsonTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is usually an element nested inside the item, so the visual tree is
            // walked upward to the enclosing TreeViewItem; the result is null when the click lands
            // outside any item.
            TreeViewItem item = WPFHelper.GetParentDependencyObjectFromVisualTree(e.OriginalSource as DependencyObject, typeof(TreeViewItem)) as TreeViewItem;
            if (item != null)
            {
                JTokenViewModel viewModel = item.DataContext as JTokenViewModel;
                if (viewModel != null)
                {
                    // The token's whole string form is copied, so a node with children copies
                    // those children too.
                    Clipboard.SetText(viewModel.Token.ToString());
                }
            }
        }

        private void PresentationBase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F)
            {
                // Modifiers must equal exactly Control, so Ctrl+Shift+F does not trigger the
                // search.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    // Selecting the existing text first lets new typing replace the previous
                    // query.
                    txtSearch.SelectAll();
                    txtSearch.Focus();
                }
            }
        }

        private void JsonViewerView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ParentWindow.MinHeight = 200;
            ParentWindow.MinWidth = 250;
        }
    }
}
