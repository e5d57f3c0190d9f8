using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AutoMate.Plugins.UI.WPF.Behaviors
{
    public static class TreeViewExpandCollapseBehavior
    {
        public static readonly DependencyProperty ExpansionLevelProperty =
        DependencyProperty.RegisterAttached("ExpansionLevel",
            typeof(int), typeof(TreeViewExpandCollapseBehavior),
            new UIPropertyMetadata(0, OnExpansionLevelPropertyChanged));

        public static int GetExpansionLevel(DependencyObject obj)
        {
            return (int)obj.GetValue(ExpansionLevelProperty);
        }

        public static void SetExpansionLevel(DependencyObject obj, int value)
        {
            obj.SetValue(ExpansionLevelProperty, value);
        }

        private static void OnExpansionLevelPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Only a TreeView with a level above zero reacts, so zero, the default, or a negative
            // level never expands or collapses anything.
            if (d is TreeView tree && e.NewValue is int expansionLevel && expansionLevel > 0)
            {
                // need this in an async task because treeview items won't have generated their containers on the OnPropertyChanged event
                Task.Factory.StartNew(() =>
                {
                    // let the treeview catch up
                    Thread.Sleep(500);

                    // need to invoke into the dispatcher because we're running this on a background thread
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // for each item at the root level, recursively expand them according to the expansion level set
                        // expansion level 1 corresponds to just root level
                        for (int i = 0, c = tree.Items.Count; i < c; i++)
                        {
                            // ContainerFromIndex returns null for rows whose containers are not
                            // generated yet, and HandleExpansion skips those.
                            var item = (TreeViewItem)tree.ItemContainerGenerator.ContainerFromIndex(i);
                            HandleExpansion(item, expansionLevel);
                        }
                    }));
                });
            }
        }

        /// <summary>
        /// Level counts this item as one, so level 3 expands the item, its children and its
        /// grandchildren, and level 1 expands only the item itself.
        /// </summary>
        private static void HandleExpansion(TreeViewItem treeViewItem, int expansionLevel)
        {
            if (treeViewItem != null)
            {
                treeViewItem.IsExpanded = true;
                expansionLevel--;

                if (expansionLevel > 0)
                {
                    // Children's containers are generated only after this item expands, so the
                    // lookup waits on a background thread and then returns to the dispatcher.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(50);
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            for (int i = 0, c = treeViewItem.Items.Count; i < c; i++)
                            {
                                var child = (TreeViewItem)treeViewItem.ItemContainerGenerator.ContainerFromIndex(i);
                                HandleExpansion(child, expansionLevel);
                            }
                        }));
                    });
                }
            }
        }
    }
}
