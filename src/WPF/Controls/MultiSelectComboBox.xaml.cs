/*
 * Shows a collection of MultiSelectComboBoxItem objects in a combo box, where each item carries
 * its own IsSelected flag. After a new ItemsSource, a checkbox toggle, Space on an item, or
 * SetSelectedItems, SetText joins the selected display names into the combo text and the static
 * MultiSelectComboBoxItem.Text. SetSelectedItemsProperty then rebuilds the read-only SelectedItems
 * collection. Alt+Down runs a shared static command that opens the dropdown and focuses the first
 * item.
 */
using AutoMate.Plugins.Types;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for MultiSelectComboBox.xaml
    /// </summary>
    public partial class MultiSelectComboBox : UserControl
    {
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<MultiSelectComboBoxItem>), typeof(MultiSelectComboBox),
				new FrameworkPropertyMetadata((ObservableCollection<MultiSelectComboBoxItem>)null, OnItemsSourceChanged));

		public ObservableCollection<MultiSelectComboBoxItem> ItemsSource
		{
			get { return (ObservableCollection<MultiSelectComboBoxItem>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public static readonly DependencyProperty MaxDropDownHeightProperty = DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(MultiSelectComboBox),
				new FrameworkPropertyMetadata((d, e) => ((MultiSelectComboBox)d).multiSelectCombo.MaxDropDownHeight = (double)e.NewValue));

		public double MaxDropDownHeight
		{
			get { return (double)GetValue(MaxDropDownHeightProperty); }
			set { SetValue(MaxDropDownHeightProperty, value); multiSelectCombo.MaxDropDownHeight = value; }
		}

		/// <summary>
		/// Only this class holds the key, so outside code can read SelectedItems but cannot replace
		/// it.
		/// </summary>
		private static readonly DependencyPropertyKey SelectedItemsPropertyKey =
			 DependencyProperty.RegisterReadOnly("SelectedItems", typeof(ObservableCollection<MultiSelectComboBoxItem>), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(OnSelectedItemsChanged));

		public static readonly DependencyProperty SelectedItemsProperty = SelectedItemsPropertyKey.DependencyProperty;

		public ObservableCollection<MultiSelectComboBoxItem> SelectedItems
		{
			get { return (ObservableCollection<MultiSelectComboBoxItem>)GetValue(SelectedItemsProperty); }
			private set { SetValue(SelectedItemsPropertyKey, value); }
		}

		public MultiSelectComboBox()
		{
			InitializeComponent();
			// OpenDropDownCommand is static, so its gesture list is shared by all instances.
			OpenDropDownCommand.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Alt));
		}

		private void DisplayInControl()
		{
			multiSelectCombo.ItemsSource = ItemsSource;
			SetSelectedItemsProperty();
			SetText();
		}

		private void SetText()
		{
			// Example: items A (selected), B and C (selected) give "A, C"; a null ItemsSource
			// gives empty text.
			multiSelectCombo.Text = string.Join(", ", (ItemsSource ?? Enumerable.Empty<MultiSelectComboBoxItem>()).Where(i => i.IsSelected).Select(i => i.DisplayName));
			MultiSelectComboBoxItem.Text = multiSelectCombo.Text;
		}

		private void SetSelectedItemsProperty()
		{
			// The collection is created once, then cleared and refilled in place. Anyone holding
			// it sees updates through its change notifications instead of getting a new instance.
			if (SelectedItems == null)
				SelectedItems = new ObservableCollection<MultiSelectComboBoxItem>();

			SelectedItems.Clear();
			foreach (var item in ItemsSource ?? Enumerable.Empty<MultiSelectComboBoxItem>())
			{
				if (item.IsSelected)
					SelectedItems.Add(item);
			}
		}

		/// <summary>
		/// Selects exactly the items whose Value equals some element of items and deselects the
		/// rest; each element's Equals is called against the item's Value.
		/// </summary>
		public void SetSelectedItems<T>(List<T> items)
		{
			foreach (var item in ItemsSource ?? Enumerable.Empty<MultiSelectComboBoxItem>())
				item.IsSelected = items.Any(i => i.Equals(item.Value));
			SetText();
			SetSelectedItemsProperty();
		}

		#region EventHandlers

		private static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			MultiSelectComboBox control = (MultiSelectComboBox)obj;
			control.DisplayInControl();
		}

		private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		private void CheckBox_Checking(object sender, RoutedEventArgs e)
		{
			SetText();
			SetSelectedItemsProperty();
		}

		public static RoutedCommand OpenDropDownCommand = new RoutedCommand();

		private void OnOpenDropDownCommand(object sender, ExecutedRoutedEventArgs e)
		{
			multiSelectCombo.IsDropDownOpen = true;
			// The container for index 0 is null if it has not been generated yet, and then nothing
			// is focused.
			var currentItem = multiSelectCombo.ItemContainerGenerator.ContainerFromIndex(0) as ComboBoxItem;
			currentItem?.Focus();
		}

		private void ComboBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Space toggles the focused item's flag directly and is marked handled, so the combo
			// box does not act on the key too.
			if (e.Key == Key.Space)
			{
				ComboBoxItem currentItem = sender as ComboBoxItem;
				var item = currentItem?.DataContext as MultiSelectComboBoxItem;
				if (item != null)
				{
					item.IsSelected = !item.IsSelected;
					SetText();
					SetSelectedItemsProperty();
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Moves keyboard focus to the container that was just selected.
		/// </summary>
		private void ComboBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			((ComboBoxItem)sender)?.Focus();
		}
    #endregion

    }
}
