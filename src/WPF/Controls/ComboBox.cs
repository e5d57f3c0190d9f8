/*
 * Makes an editable WPF combo box that reports each selection change as a bubbling routed event
 * carrying both the previously selected item and the current SelectedItem. Handlers attach through
 * the event's add and remove accessors, and OnSelectionChanged raises the event once the base
 * class has handled the change.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// An editable combo box that raises SelectedItemChanged, with the old and the new item, when
    /// its selection changes.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(ComboBox));

        public ComboBox()
        {
            IsEditable = true;
        }

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add => AddHandler(SelectedItemChangedEvent, value);
            remove => RemoveHandler(SelectedItemChangedEvent, value);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base runs first, so SelectedItem already holds the new item when the event is
            // raised.
            base.OnSelectionChanged(e);
            // Only the first removed item is reported; when nothing was removed, such as on the
            // first selection, the old value is null.
            var oldItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldItem, SelectedItem, SelectedItemChangedEvent));
        }
    }
}
