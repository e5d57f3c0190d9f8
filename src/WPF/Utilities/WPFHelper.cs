using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace AutoMate.Plugins.UI.WPF.Utilities
{
    /// <summary>
    /// Walks the visual tree of WPF elements.
    /// </summary>
    public static class WPFHelper
    {
        /// <summary>
        /// The panel that hosts the control's items: the child of its ItemsPresenter. A layout pass
        /// is forced when the presenter does not exist yet; null when there is still none.
        /// </summary>
        public static Panel FindItemsHost(ItemsControl itemsControl)
        {
            var presenter = FindVisualChild<ItemsPresenter>(itemsControl);
            if (presenter == null)
            {
                itemsControl.UpdateLayout();
                presenter = FindVisualChild<ItemsPresenter>(itemsControl);
            }
            if (presenter == null)
                return null;

            presenter.ApplyTemplate();
            return VisualTreeHelper.GetChildrenCount(presenter) > 0 ? VisualTreeHelper.GetChild(presenter, 0) as Panel : null;
        }

        /// <summary>
        /// The element itself or its nearest ancestor of the given type; content elements such as a
        /// Run are walked up through the logical tree.
        /// </summary>
        public static DependencyObject GetParentDependencyObjectFromVisualTree(DependencyObject startObject, Type type)
        {
            var current = startObject;
            while (current != null && !type.IsInstanceOfType(current))
            {
                current = current is Visual || current is Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return current;
        }

        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
