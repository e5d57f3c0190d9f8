/*
 * Attached properties that add view behaviors through XAML bindings: focusing a control and
 * selecting its text, mirroring a text box's selected text both ways, scrolling a tree view to the
 * node whose data is a bound object, fading a control in and out, and closing a PresentationBase's
 * parent window. Each behavior runs inside its property-changed callback, so only a real change of
 * value triggers it; setting the same value again does nothing. The tree search walks item
 * containers recursively. It expands nodes as it goes and, on a VirtualizingStackPanel, creates
 * off-screen rows through a non-public method found by reflection.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AutoMate.Plugins.UI.WPF.Dialogs;
using AutoMate.Plugins.UI.WPF.Utilities;

namespace AutoMate.Plugins.UI.WPF.Behaviors
{
    public static class ControlBehavior
    {
        /// <summary>
        /// Only a change to true does anything. The callback fires only when the value changes, so
        /// a binding must go back to false before a second true can focus again.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(ControlBehavior),
                new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        /// <summary>
        /// Binds two-way by default, so a text box's selection flows back to the bound source
        /// through tb_SelectionChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedTextProperty =
            DependencyProperty.RegisterAttached("SelectedText", typeof(string), typeof(ControlBehavior),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedTextChanged));

        /// <summary>
        /// Holds the data item to reveal; the tree is searched for the node whose DataContext is
        /// that same object reference.
        /// </summary>
        public static readonly DependencyProperty TreeViewBringIntoViewProperty =
            DependencyProperty.RegisterAttached("TreeViewBringIntoView", typeof(object), typeof(ControlBehavior),
                new UIPropertyMetadata(null, OnTreeViewBringIntoViewChanged));

        /// <summary>
        /// Setting true starts the fade animation once; setting false leaves the current opacity as
        /// it is.
        /// </summary>
        public static readonly DependencyProperty ShowAsToastProperty =
            DependencyProperty.RegisterAttached("ShowAsToast", typeof(bool), typeof(ControlBehavior),
                new UIPropertyMetadata(false, OnShowAsToastPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var focusDelay = 0;

            if ((bool) e.NewValue)
            {
                // NOTE: Currently, Custom Property Grid is used @ properties window
                // -> cast to ContentPresenter when needed!
                if (d is ContentPresenter)
                {
                    // Unwraps the presented content so focus and selection go to the editor
                    // itself. Content must be a UIElement, or the cast below throws.
                    d = (DependencyObject)((ContentPresenter)d).Content;
                }

                var uie = (UIElement) d;

                // Selecting all text first means typing replaces the whole value once focus
                // arrives.
                if (d is TextBox)
                {
                    ((TextBox) d).SelectAll();
                }
                else if (d is PasswordBox)
                {
                    ((PasswordBox) d).SelectAll();
                }

                // Focus is requested from a background task and sent back to the application
                // dispatcher, so it runs after the current change notification has finished. With
                // focusDelay at 0, the sleep adds no wait.
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(focusDelay);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() => { uie.Focus(); }));
                });
            }
        }

        public static string GetSelectedText(DependencyObject obj)
        {
            return (string)obj.GetValue(SelectedTextProperty);
        }

        public static void SetSelectedText(DependencyObject obj, string value)
        {
            obj.SetValue(SelectedTextProperty, value);
        }

        /// <summary>
        /// Hooks SelectionChanged only when the value goes from null to a string and unhooks it
        /// when the value goes back to null, so repeated updates never attach the handler twice.
        /// Example: null to "a" subscribes, while "a" to "b" neither subscribes nor unsubscribes.
        /// </summary>
        private static void SelectedTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The Controls.TextBox type is checked before the plain TextBox branch; both branches
            // run the same steps.
            if (obj is Controls.TextBox)
            {
                var tb = obj as Controls.TextBox;

                if (e.OldValue == null && e.NewValue != null)
                {
                    tb.SelectionChanged += tb_SelectionChanged;
                }
                else if (e.OldValue != null && e.NewValue == null)
                {
                    tb.SelectionChanged -= tb_SelectionChanged;
                }

                var str = e.NewValue as string;
                // Skipping text that is already selected breaks the round trip in which the
                // selection handler writes the property and this callback would assign the same
                // text again.
                if (str != null && str != tb.SelectedText)
                {
                    tb.SelectedText = str;
                }
            }
            else if (obj is TextBox)
            {
                var tb = obj as TextBox;

                if (e.OldValue == null && e.NewValue != null)
                {
                    tb.SelectionChanged += tb_SelectionChanged;
                }
                else if (e.OldValue != null && e.NewValue == null)
                {
                    tb.SelectionChanged -= tb_SelectionChanged;
                }

                var str = e.NewValue as string;
                // On a WPF TextBox, assigning SelectedText replaces the selected characters with
                // the new string, so a source update edits the box's content.
                if (str != null && str != tb.SelectedText)
                {
                    tb.SelectedText = str;
                }
            }
        }

        /// <summary>
        /// Copies the current selection into the attached property, which a two-way binding pushes
        /// to the source. An empty selection gives an empty string rather than null, so the handler
        /// stays attached.
        /// </summary>
        private static void tb_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is Controls.TextBox)
            {
                var tb = sender as Controls.TextBox;
                SetSelectedText(tb, tb.SelectedText);
            }
            else if (sender is TextBox)
            {
                var tb = sender as TextBox;
                SetSelectedText(tb, tb.SelectedText);
            }
        }

        public static object GetTreeViewBringIntoView(DependencyObject obj)
        {
            return obj.GetValue(TreeViewBringIntoViewProperty);
        }

        public static void SetTreeViewBringIntoView(DependencyObject obj, object value)
        {
            obj.SetValue(TreeViewBringIntoViewProperty, value);
        }

        /// <summary>
        /// Does nothing for a non-TreeView target, a null value or an item that is not found; on a
        /// match, the found TreeViewItem is scrolled into view.
        /// </summary>
        private static void OnTreeViewBringIntoViewChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TreeView)
            {
                var treeView = (TreeView)sender;
                if (e.NewValue != null)
                {
                    var item = GetTreeViewItem(treeView, e.NewValue);
                    if (item != null)
                    {
                        item.BringIntoView();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that compares each container's DataContext with item by reference.
        /// Collapsed nodes are expanded so their child containers get generated; the path to a
        /// match stays open, and a searched branch with no match is collapsed again. Example: the
        /// target B sits under collapsed node A. A is expanded, B matches, A.IsExpanded is kept
        /// true and B is returned. The TreeView itself is never collapsed, because wasExpanded
        /// starts true for it.
        /// </summary>
        private static TreeViewItem GetTreeViewItem(ItemsControl container, object item)
        {
            if (container != null)
            {
                if (container.DataContext == item)
                {
                    // A match on the TreeView itself yields null, since only TreeViewItems are
                    // returned.
                    return container as TreeViewItem;
                }

                bool wasExpanded = true;
                if (container is TreeViewItem)
                {
                    wasExpanded = ((TreeViewItem)container).IsExpanded;
                    if (!wasExpanded)
                    {
                        container.SetValue(TreeViewItem.IsExpandedProperty, true);
                    }
                }
                // Applying the template ensures the items host panel exists before it is looked
                // up.
                container.ApplyTemplate();

                var itemsHostPanel = WPFHelper.FindItemsHost(container);
                var children = itemsHostPanel.Children;
                // Null unless the host is a VirtualizingStackPanel that exposes the method found
                // by reflection.
                var bringIndexIntoView = GetBringIndexIntoView(itemsHostPanel);

                for (int i = 0, count = container.Items.Count; i < count; i++)
                {
                    TreeViewItem subContainer;
                    if (bringIndexIntoView != null)
                    {
                        // On a virtualizing panel, off-screen rows have no container until they
                        // are scrolled to, so the index is brought into view first to create it.
                        bringIndexIntoView(i);
                        subContainer = (TreeViewItem)container.ItemContainerGenerator.ContainerFromIndex(i);
                    }
                    else
                    {
                        subContainer = (TreeViewItem)container.ItemContainerGenerator.ContainerFromIndex(i);
                        subContainer.BringIntoView();
                    }

                    // Items whose container was not generated are skipped.
                    if (subContainer == null)
                    {
                        continue;
                    }

                    var resultContainer = GetTreeViewItem(subContainer, item);
                    if (resultContainer != null)
                    {
                        // Each ancestor is expanded as the recursion returns, which leaves the
                        // whole path to the match open.
                        subContainer.IsExpanded = true;
                        return resultContainer;
                    }
                }
                
                // Restores the collapsed state only when this call expanded the node and found no
                // match below it.
                if (container is TreeViewItem && !wasExpanded && ((TreeViewItem)container).IsExpanded)
                {
                    container.SetValue(TreeViewItem.IsExpandedProperty, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up VirtualizingStackPanel's non-public instance method BringIndexIntoView(int)
        /// through reflection and wraps it in a delegate. Returns null for other panels or when the
        /// method is missing, which sends the caller down the plain BringIntoView path.
        /// </summary>
        private static Action<int> GetBringIndexIntoView(Panel itemsHostPanel)
        {
            var virtualizingPanel = itemsHostPanel as VirtualizingStackPanel;
            if (virtualizingPanel == null)
            {
                return null;
            }

            var method = virtualizingPanel.GetType().GetMethod("BringIndexIntoView",
                BindingFlags.NonPublic | BindingFlags.Instance, Type.DefaultBinder, new[] { typeof(int) }, null);
            if (method == null)
            {
                return null;
            }

            return (i) => method.Invoke(virtualizingPanel, new object[] { i });
        }

        public static bool GetShowAsToast(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowAsToastProperty);
        }

        public static void SetShowAsToast(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowAsToastProperty, value);
        }

        /// <summary>
        /// Fades opacity from 0 to 1 over two seconds, then back to 0 over two more because of
        /// AutoReverse, four seconds in all. With the default HoldEnd fill, the control stays at
        /// opacity 0 afterwards. d must be a Control.
        /// </summary>
        private static void OnShowAsToastPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var ctrl = (Control)d;

                var da = new DoubleAnimation();
                da.From = 0;
                da.To = 1;
                da.Duration = new Duration(TimeSpan.FromSeconds(2));
                da.AutoReverse = true;

                ctrl.BeginAnimation(UIElement.OpacityProperty, da);
            }
        }
    }

    public static class PresentationBaseBehavior
    {
        public static readonly DependencyProperty CloseParentWindowProperty =
            DependencyProperty.RegisterAttached("CloseParentWindow", typeof (bool), typeof (PresentationBaseBehavior),
                new UIPropertyMetadata(false, OnCloseParentWindowPropertyChanged));

        public static bool GetCloseParentWindow(DependencyObject obj)
        {
            return (bool) obj.GetValue(CloseParentWindowProperty);
        }

        public static void SetCloseParentWindow(DependencyObject obj, bool value)
        {
            obj.SetValue(CloseParentWindowProperty, value);
        }

        /// <summary>
        /// Acts only on a PresentationBase target with a true value: it reports a true dialog
        /// result through the parent window and closes that window.
        /// </summary>
        private static void OnCloseParentWindowPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PresentationBase)
            {
                if (!(e.NewValue is bool) || !(bool)e.NewValue)
                    return;

                var presentationBaseControl = d as PresentationBase;
                presentationBaseControl.ParentWindow.DialogResult = true;
                presentationBaseControl.ParentWindow.Close();
            }
        }
    }
}
