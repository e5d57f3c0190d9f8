/*
 * Dialog window that hosts the property condition picker and wires caller-supplied delegates into
 * it. The validation delegate is handed to the picker, and the update delegate runs each time the
 * picker raises its name-changed event. On OK, the picker's three fields are validated and copied
 * into Result when the caller has set one; the window then closes with a true dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AutoMate.Plugins.Types;

namespace AutoMate.Plugins.UI.WPF.Controls.ListGridViewFilter
{
    /// <summary>
    /// Interaction logic for PropertyEditorWindow.xaml
    /// </summary>
    public partial class PropertyEditorWindow
    {
        /// <summary>
        /// Called with the name combo box, operator combo box and value text box, so the caller can
        /// update those inputs after the name changes.
        /// </summary>
        private readonly Action<ComboBox, ComboBox, TextBox> _propPickerDsUpdateAction;

        public PropertyEditorWindow(Func<ComboBox, ComboBox, TextBox, bool> propPickerValidatePredicate, Action<ComboBox, ComboBox, TextBox> propPickerDsUpdate)
        {
            InitializeComponent();

            // Wire up all delegates
            propPicker.Validate = propPickerValidatePredicate;

            _propPickerDsUpdateAction = propPickerDsUpdate;
        }
        
        /// <summary>
        /// Gets the property picker.
        /// </summary>
        public PropertyConditionPickerControl PropertyPicker => propPicker;

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public PropertyConditionPickerResult Result { get; set; }

        public void InitializeWindow(string title)
        {
            Title = title;
        }

        /// <summary>
        /// A missing Validate delegate counts as valid; a failed check keeps the window open.
        /// </summary>
        private void PropPicker_OnOkClick(object sender, RoutedEventArgs e)
        {
            var isValid = true;

            if (propPicker.Validate != null)
            {
                isValid = propPicker.Validate(propPicker.cmbName, propPicker.cmbOperator, propPicker.txtValue);
            }

            if (isValid)
            {
                DialogResult = true;
                SaveResult();
                Close();
            }
        }

        private void SaveResult()
        {
            // Result stays null unless the caller assigns it; when it is null, the entered texts
            // are not stored anywhere.
            if (Result == null)
                return;

            Result.Name = propPicker.cmbName.Text;
            Result.Operator = propPicker.cmbOperator.Text;
            Result.Value = propPicker.txtValue.Text;
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false.
        /// </summary>
        private void PropPicker_OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PropPicker_OnNamePropertyChanged(object sender, RoutedEventArgs e)
        {
            _propPickerDsUpdateAction?.Invoke(propPicker.cmbName, propPicker.cmbOperator, propPicker.txtValue);
        }
    }
}
