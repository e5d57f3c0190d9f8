/*
 * A WPF user control that shows an editable grid of name/value rows kept in a public observable
 * collection, which becomes the grid's items source at construction. Two dependency properties
 * hold the column captions. Reset empties the collection, the delete command drops the selected
 * row, and a text box button hands its sender to the parent property pane's expression builder.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoMate.Plugins.Types;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    public partial class TwoColumnDataGrid : UserControl
    {
        public TwoColumnDataGrid()
        {
            InitializeComponent();
            // The grid is bound to this instance once, so callers must change the collection in
            // place; assigning a new collection to the field would leave the grid showing the old
            // one.
            dataGrid.ItemsSource = NameValueList;
        }
        public static readonly DependencyProperty CaptionOfColumn1Property = DependencyProperty.Register("CaptionOfColumn1", typeof(string), typeof(TwoColumnDataGrid),
           new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CaptionOfColumn2Property = DependencyProperty.Register("CaptionOfColumn2", typeof(string), typeof(TwoColumnDataGrid),
          new FrameworkPropertyMetadata(null));
       
        public string CaptionOfColumn1
        {
            get { return (string)GetValue(CaptionOfColumn1Property); }
            set { SetValue(CaptionOfColumn1Property, value); }

        }
        public string CaptionOfColumn2
        {
            get { return (string)GetValue(CaptionOfColumn2Property); }
            set { SetValue(CaptionOfColumn2Property, value); }

        }
        public ObservableCollection<TwoColumnDataGridModel> NameValueList = new ObservableCollection<TwoColumnDataGridModel>();

        public void Reset()
        {
            if (NameValueList.Count > 0)
            {
                // The loop runs once per original item and always removes the head, so a list of 3
                // takes three RemoveAt(0) calls and ends empty.
                for (var i = NameValueList.Count; i > 0; i--)
                {
                    NameValueList.RemoveAt(0);
                }
            }
        }

        public ActivityPropertyPane ParentPropertyPane { get; set; }


        private void OnDeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (dataGrid.SelectedCells.Count > 0)
            {
                var cellInfo = dataGrid.SelectedCells[0];
                var model = cellInfo.Item as TwoColumnDataGridModel;
                // Only the first selected cell's row is removed, even when cells on several rows
                // are selected.
                NameValueList.Remove(model);
            }
        }

        private void TextBox_ButtonClick(object sender, RoutedEventArgs e)
        {

            // ParentPropertyPane has to be assigned before this button is clicked.
            ParentPropertyPane.LaunchExpressionBuilder(sender);
        }

    }
}
