/*
 * Lets the user keep a list of property conditions in the lstItems list view, whose columns are
 * built by SetFilterGridColumns. Add, Edit (button or double-click) and Delete (button or a routed
 * command) all change ItemsSource in place. Add and Edit open a modal PropertyEditorWindow built
 * by CreatePropertyEditorWindow. That method copies the PropEditor* captions, texts and item
 * sources, plus the two picker delegates, into each new dialog. An edit pre-fills the picker from
 * the selected row and, on OK, replaces that row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoMate.Plugins.Types;
using AutoMate.Plugins.UI.WPF.Controls.ListGridViewFilter;

namespace AutoMate.Plugins.UI.WPF.Controls
{
	public partial class ListGridViewFilterControl : UserControl
	{
		/// <summary>
		/// The PropEditor* values are read only when a dialog is created, so changing one affects
		/// only dialogs opened afterwards.
		/// </summary>
		public string PropEditorWindowTitle
		{
			get => (string)GetValue(PropEditorWindowTitleProperty);
			set => SetValue(PropEditorWindowTitleProperty, value);
		}

		public string PropEditorPropertyNameText
		{
			get => (string)GetValue(PropEditorPropertyNameTextProperty);
			set => SetValue(PropEditorPropertyNameTextProperty, value);
		}

		public IEnumerable PropEditorOperatorItemsSource
		{
			get => (IEnumerable)GetValue(PropEditorOperatorItemsSourceProperty);
			set => SetValue(PropEditorOperatorItemsSourceProperty, value);
		}

		public IEnumerable PropEditorPropertyNameItemsSource
		{
			get => (IEnumerable)GetValue(PropEditorPropertyNameItemsSourceProperty);
			set => SetValue(PropEditorPropertyNameItemsSourceProperty, value);
		}
		
		public string PropEditorValueText
		{
			get => (string)GetValue(PropEditorValueTextProperty);
			set => SetValue(PropEditorValueTextProperty, value);
		}

		public string PropEditorOperatorText
		{
			get => (string)GetValue(PropEditorOperatorTextProperty);
			set => SetValue(PropEditorOperatorTextProperty, value);
		}

		public string PropEditorNameLabelCaption
		{
			get => (string)GetValue(PropEditorNameLabelCaptionProperty);
			set => SetValue(PropEditorNameLabelCaptionProperty, value);
		}

		public string PropEditorOperatorLabelCaption
		{
			get => (string)GetValue(PropEditorOperatorLabelCaptionProperty);
			set => SetValue(PropEditorOperatorLabelCaptionProperty, value);
		}

		public string PropEditorValueLabelCaption
		{
			get => (string)GetValue(PropEditorValueLabelCaptionProperty);
			set => SetValue(PropEditorValueLabelCaptionProperty, value);
		}
		
		public string PropEditorCancelButtonCaption
		{
			get => (string)GetValue(PropEditorCancelButtonCaptionProperty);
			set => SetValue(PropEditorCancelButtonCaptionProperty, value);
		}
		
		public string PropEditorOkButtonCaption
		{
			get => (string)GetValue(PropEditorOkButtonCaptionProperty);
			set => SetValue(PropEditorOkButtonCaptionProperty, value);
		}

		public string AddButtonCaption
		{
			get => (string)GetValue(AddButtonCaptionProperty);
			set => SetValue(AddButtonCaptionProperty, value);
		}
		
		public string EditButtonCaption
		{
			get => (string)GetValue(EditButtonCaptionProperty);
			set => SetValue(EditButtonCaptionProperty, value);
		}
		
		public string DeleteButtonCaption
		{
			get => (string)GetValue(DeleteButtonCaptionProperty);
			set => SetValue(DeleteButtonCaptionProperty, value);
		}

		public List<ListGridViewFilterColumnInfo> GridViewColumns
		{
			get => (List<ListGridViewFilterColumnInfo>)GetValue(GridViewColumnsProperty);
			set => SetValue(GridViewColumnsProperty, value);
		}
		
		/// <summary>
		/// Add, edit and delete change this collection directly, so it must be non-null by then.
		/// The getter casts to ObservableCollection, which also lets the list view see each insert
		/// and removal.
		/// </summary>
		public ObservableCollection<PropertyConditionPickerResult> ItemsSource
		{
			get => (ObservableCollection<PropertyConditionPickerResult>)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}
		
		/// <summary>
		/// These two delegates are plain properties, not dependency properties, so they cannot be
		/// bound in XAML. Set them in code before Add or Edit runs, because each dialog receives
		/// the values current when it is created.
		/// </summary>
		public Func<ComboBox, ComboBox, TextBox, bool> PropeprtyPickerValidatePredicate { get; set; }
		
		public Action<ComboBox, ComboBox, TextBox> PropeprtyPickerDsUpdate { get; set; }

		public ListGridViewFilterControl()
		{		
			// Runs before InitializeComponent, so a GridViewColumns value set in XAML overwrites
			// this per-instance list rather than the reverse.
			InitReferenceTypeDependencyProperties();

			InitializeComponent();
		}

		private void InitReferenceTypeDependencyProperties()
		{
			//Reference types initialized here for use in designer.
			SetValue(GridViewColumnsProperty, new List<ListGridViewFilterColumnInfo>());
		}
		
		public void SetFilterGridColumns(List<ListGridViewFilterColumnInfo> columns)
		{
			// Null or empty input leaves the current view and its columns untouched rather than
			// clearing them.
			if (columns == null || columns.Count == 0) return;
			
			var gridView = GenerateGridView(columns);
				
			lstItems.View = gridView;
		}
		
		/// <summary>
		/// Builds one column per entry, in list order. Each column's binding path is resolved
		/// against the row item, and its width scales RelativeSize by 100, so a RelativeSize of 2
		/// gives a 200-unit column.
		/// </summary>
		private GridView GenerateGridView(List<ListGridViewFilterColumnInfo> gridViewColumns)
		{
			var gridView = new GridView();
			
			foreach (var column in gridViewColumns)
			{
				var gridViewColumn = new GridViewColumn
				{
					Header = column.ColumnName,
					DisplayMemberBinding = new System.Windows.Data.Binding(column.BindingPath),
					Width = column.RelativeSize * 100
				};
				
				gridView.Columns.Add(gridViewColumn);
			}
			
			return gridView;
		}

		/// <summary>
		/// A double-click with nothing selected passes null, which EditItem ignores.
		/// </summary>
		private void ListView_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			EditItem(lstItems.SelectedItem as PropertyConditionPickerResult);
		}

		private void EditItem(PropertyConditionPickerResult propertyConditionPickerResult)
		{
			if (propertyConditionPickerResult == null)
				return;

			// Creating the dialog fills the picker with the PropEditor* defaults, so the three
			// assignments below must come after it to overwrite those defaults with the row being
			// edited.
			var dialog = CreatePropertyEditorWindow();
			dialog.Result = new PropertyConditionPickerResult();
			dialog.PropertyPicker.PropertyNameText = propertyConditionPickerResult.Name;
			dialog.PropertyPicker.OperatorText = propertyConditionPickerResult.Operator;
			dialog.PropertyPicker.ValueText = propertyConditionPickerResult.Value;
			
			// The dialog is modal, so lstItems.SelectedIndex still points at the edited row when
			// it closes. Replacing the item with RemoveAt then Insert at that index keeps its
			// position and makes the collection raise change notifications for the list.
			if (dialog.ShowDialog() == true && dialog.Result != null)
			{
				var selectedItemIndex = lstItems.SelectedIndex;

				ItemsSource.RemoveAt(selectedItemIndex);
				
				ItemsSource.Insert(selectedItemIndex, dialog.Result);
			}
		}

		private void ListView_LostFocus(object sender, RoutedEventArgs e)
		{

		}

		private void Add_Click(object sender, RoutedEventArgs e)
		{
			var dialog = CreatePropertyEditorWindow();
			var result = new PropertyConditionPickerResult();
			dialog.Result = result;

			// Cancelling, or a dialog that leaves Result null, adds nothing.
			if (dialog.ShowDialog() == true && dialog.Result != null)
			{
				ItemsSource.Add(result);
			}
		}

		private PropertyEditorWindow CreatePropertyEditorWindow()
		{
			// The owner is the window hosting this control, so the dialog stays above it. If the
			// control is not yet in a window, GetWindow returns null and the dialog has no owner.
			var dialog = new PropertyEditorWindow(PropeprtyPickerValidatePredicate, PropeprtyPickerDsUpdate)
			{
				Owner = Window.GetWindow(this),
				Title = PropEditorWindowTitle
			};

			var propertyPicker = dialog.PropertyPicker;

			// These are one-time assignments rather than bindings, so later changes on either side
			// are not carried over.
			propertyPicker.PropertyNameText = PropEditorPropertyNameText;
			propertyPicker.OperatorItemsSource = PropEditorOperatorItemsSource;
			propertyPicker.PropertyNameItemsSource = PropEditorPropertyNameItemsSource;
			propertyPicker.ValueText = PropEditorValueText;
			propertyPicker.OperatorText = PropEditorOperatorText;

			propertyPicker.NameLabelCaption = PropEditorNameLabelCaption;
			propertyPicker.OperatorLabelCaption = PropEditorOperatorLabelCaption;
			propertyPicker.ValueLabelCaption = PropEditorValueLabelCaption;
			propertyPicker.CancelButtonCaption = PropEditorCancelButtonCaption;
			propertyPicker.OkButtonCaption = PropEditorOkButtonCaption;

			return dialog;
		}
		
		private void Edit_Click(object sender, RoutedEventArgs e)
		{
			EditItem(lstItems.SelectedItem as PropertyConditionPickerResult);
		}

		private void Delete_Click(object sender, RoutedEventArgs e)
		{
			RemoveSelectedItem();
		}

		/// <summary>
		/// The Delete button and this command handler share RemoveSelectedItem, so both behave the
		/// same.
		/// </summary>
		private void OnDeleteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			RemoveSelectedItem();
		}

		/// <summary>
		/// Reselects the row that now sits where the removed one was, clamped to the last row.
		/// Deleting index 2 of three items leaves two, and Math.Min(1, 2) selects index 1. Deleting
		/// index 0 selects the former second item.
		/// </summary>
		private void RemoveSelectedItem()
		{
			var item = (PropertyConditionPickerResult)lstItems.SelectedItem;
			// The index is read before removal because removing the selected item clears the
			// selection.
			var itemIndex = lstItems.SelectedIndex;

			if (item == null)
				return;

			ItemsSource.Remove(item);

			// When the last remaining item is removed, nothing is reselected.
			if (lstItems.Items.Count > 0)
				lstItems.SelectedIndex = Math.Min(lstItems.Items.Count - 1, itemIndex);
		}

		/// <summary>
		/// The default List in this metadata is one object shared by every instance. The
		/// constructor replaces it with a per-instance list.
		/// </summary>
		public static readonly DependencyProperty GridViewColumnsProperty =
			DependencyProperty.Register("GridViewColumns", typeof(List<ListGridViewFilterColumnInfo>), typeof(ListGridViewFilterControl),
				new FrameworkPropertyMetadata(new List<ListGridViewFilterColumnInfo>()));

		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ListGridViewFilterControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty AddButtonCaptionProperty =
			DependencyProperty.Register("AddButtonCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty EditButtonCaptionProperty =
			DependencyProperty.Register("EditButtonCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty DeleteButtonCaptionProperty =
			DependencyProperty.Register("DeleteButtonCaption", typeof(string), typeof(ListGridViewFilterControl));

		public static readonly DependencyProperty PropEditorOkButtonCaptionProperty =
			DependencyProperty.Register("PropEditorOkButtonCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty PropEditorCancelButtonCaptionProperty =
			DependencyProperty.Register("PropEditorCancelButtonCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty PropEditorNameLabelCaptionProperty =
			DependencyProperty.Register("PropEditorNameLabelCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty PropEditorOperatorLabelCaptionProperty =
			DependencyProperty.Register("PropEditorOperatorLabelCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty PropEditorValueLabelCaptionProperty =
			DependencyProperty.Register("PropEditorValueLabelCaption", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty PropEditorValueTextProperty =
			DependencyProperty.Register("PropEditorValueText", typeof(string), typeof(ListGridViewFilterControl));
		
		public static readonly DependencyProperty PropEditorPropertyNameItemsSourceProperty =
			DependencyProperty.Register("PropEditorPropertyNameItemsSource", typeof(IEnumerable), typeof(ListGridViewFilterControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// BindsTwoWayByDefault makes a plain binding on this property two-way, and the same holds
		/// for PropEditorOperatorText.
		/// </summary>
		public static readonly DependencyProperty PropEditorPropertyNameTextProperty =
			DependencyProperty.Register("PropEditorPropertyNameText", typeof(string), typeof(ListGridViewFilterControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault) { BindsTwoWayByDefault = true });
		
		public static readonly DependencyProperty PropEditorOperatorItemsSourceProperty =
			DependencyProperty.Register("PropEditorOperatorItemsSource", typeof(IEnumerable), typeof(ListGridViewFilterControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		
		public static readonly DependencyProperty PropEditorOperatorTextProperty =
			DependencyProperty.Register("PropEditorOperatorText", typeof(string), typeof(ListGridViewFilterControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault) { BindsTwoWayByDefault = true });
		
		public static readonly DependencyProperty PropEditorWindowTitleProperty =
			DependencyProperty.Register("PropEditorWindowTitle", typeof(string), typeof(ListGridViewFilterControl));
	}
}
