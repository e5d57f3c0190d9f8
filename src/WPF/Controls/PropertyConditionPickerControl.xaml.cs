/*
 * Composite input for one property condition, built from a name combo box, an operator combo box
 * and a value text box declared in its XAML. Dependency properties carry captions, item sources
 * and texts so a host can configure the control through bindings. Clicks and name changes inside
 * the control are re-raised as its own bubbling routed events, with the control as source, for a
 * host to handle. The Validate delegate is only stored here; hosts call it with the three inner
 * controls.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    public partial class PropertyConditionPickerControl
    {
        public PropertyConditionPickerControl()
        {
            InitializeComponent();
        }

        #region SubControls

        #region Properties

        /// <summary>
        /// The caption properties default to null and use plain metadata, so bindings to them are
        /// one-way unless a mode is given.
        /// </summary>
        public static readonly DependencyProperty OkButtonCaptionProperty =
            DependencyProperty.Register("OkButtonCaption", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata((null)));

        public static readonly DependencyProperty CancelButtonCaptionProperty =
            DependencyProperty.Register("CancelButtonCaption", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata((null)));

        public static readonly DependencyProperty NameLabelCaptionProperty =
            DependencyProperty.Register("NameLabelCaption", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata((null)));

        public static readonly DependencyProperty OperatorLabelCaptionProperty =
            DependencyProperty.Register("OperatorLabelCaption", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata((null)));

        public static readonly DependencyProperty ValueLabelCaptionProperty =
            DependencyProperty.Register("ValueLabelCaption", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata((null)));

        /// <summary>
        /// Unlike the name and operator texts, ValueText has no two-way default, so a binding meant
        /// to receive typed values must set Mode=TwoWay itself.
        /// </summary>
        public static readonly DependencyProperty ValueTextProperty =
            DependencyProperty.Register("ValueText", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata((null)));

        /// <summary>
        /// AffectsRender makes assigning a new item source re-render the control.
        /// </summary>
        public static readonly DependencyProperty PropertyNameItemsSourceProperty =
            DependencyProperty.Register("PropertyNameItemsSource", typeof(IEnumerable),
                typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Binds two-way by default so the chosen name flows back to the bound source.
        /// </summary>
        public static readonly DependencyProperty PropertyNameTextProperty =
            DependencyProperty.Register("PropertyNameText", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty OperatorItemsSourceProperty =
            DependencyProperty.Register("OperatorItemsSource", typeof(IEnumerable),
                typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty OperatorTextProperty =
            DependencyProperty.Register("OperatorText", typeof(string), typeof(PropertyConditionPickerControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string PropertyNameText
        {
            get => (string) GetValue(PropertyNameTextProperty);
            set => SetValue(PropertyNameTextProperty, value);
        }

        public IEnumerable OperatorItemsSource
        {
            get => (IEnumerable) GetValue(OperatorItemsSourceProperty);
            set => SetValue(OperatorItemsSourceProperty, value);
        }

        public IEnumerable PropertyNameItemsSource
        {
            get => (IEnumerable) GetValue(PropertyNameItemsSourceProperty);
            set => SetValue(PropertyNameItemsSourceProperty, value);
        }

        public string ValueText
        {
            get => (string) GetValue(ValueTextProperty);
            set => SetValue(ValueTextProperty, value);
        }

        public string OperatorText
        {
            get => (string) GetValue(OperatorTextProperty);
            set => SetValue(OperatorTextProperty, value);
        }

        public string NameLabelCaption
        {
            get => (string) GetValue(NameLabelCaptionProperty);
            set => SetValue(NameLabelCaptionProperty, value);
        }

        public string OperatorLabelCaption
        {
            get => (string) GetValue(OperatorLabelCaptionProperty);
            set => SetValue(OperatorLabelCaptionProperty, value);
        }

        public string ValueLabelCaption
        {
            get => (string) GetValue(ValueLabelCaptionProperty);
            set => SetValue(ValueLabelCaptionProperty, value);
        }

        public string CancelButtonCaption
        {
            get => (string) GetValue(CancelButtonCaptionProperty);
            set => SetValue(CancelButtonCaptionProperty, value);
        }

        public string OkButtonCaption
        {
            get => (string) GetValue(OkButtonCaptionProperty);
            set => SetValue(OkButtonCaptionProperty, value);
        }

        #endregion
        #region Events

        /// <summary>
        /// All four events bubble, so any ancestor, not only the direct parent, can handle them.
        /// </summary>
        public static readonly RoutedEvent OkClickEvent = EventManager.RegisterRoutedEvent("OkClick",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyConditionPickerControl));

        public static readonly RoutedEvent CancelClickEvent = EventManager.RegisterRoutedEvent("CancelClick",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyConditionPickerControl));

        public static readonly RoutedEvent TextBoxClickEvent = EventManager.RegisterRoutedEvent("TextBoxClick",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyConditionPickerControl));

        public static readonly RoutedEvent NamePropertyChangedEvent = EventManager.RegisterRoutedEvent("NamePropertyChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyConditionPickerControl));

        public event RoutedEventHandler NamePropertyChanged
        {
            add => AddHandler(NamePropertyChangedEvent, value);
            remove => RemoveHandler(NamePropertyChangedEvent, value);
        }

        public event RoutedEventHandler OkClick
        {
            add => AddHandler(OkClickEvent, value);
            remove => RemoveHandler(OkClickEvent, value);
        }

        public event RoutedEventHandler CancelClick
        {
            add => AddHandler(CancelClickEvent, value);
            remove => RemoveHandler(CancelClickEvent, value);
        }

        public event RoutedEventHandler TextBoxClick
        {
            add => AddHandler(TextBoxClickEvent, value);
            remove => RemoveHandler(TextBoxClickEvent, value);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Re-raises the inner button click as OkClick with this control as source, so listeners
        /// see the picker rather than the button inside it.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var newEventArgs = new RoutedEventArgs(OkClickEvent, this);
            RaiseEvent(newEventArgs); // raise new event
        }

        /// <summary>
        /// Re-raises the inner cancel click as CancelClick, with this control as source.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            var newEventArgs = new RoutedEventArgs(CancelClickEvent, this);
            RaiseEvent(newEventArgs); // raise new event
        }

        /// <summary>
        /// Re-raises the value box's button click as TextBoxClick, with this control as source.
        /// </summary>
        private void TextBox_ButtonClick(object sender, RoutedEventArgs e)
        {
            var newEventArgs = new RoutedEventArgs(TextBoxClickEvent, this);
            RaiseEvent(newEventArgs); // raise new event
        }

        /// <summary>
        /// Raised from the name selector's change handler. The event carries no old or new value,
        /// so handlers read the current state from the inner controls.
        /// </summary>
        private void CmbName_OnSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var newEventArgs = new RoutedEventArgs(NamePropertyChangedEvent, this);
            RaiseEvent(newEventArgs); // raise new event
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Takes the name selector, operator selector and value box and returns whether the input
        /// is acceptable; null means no validation. Hosts assign this delegate and also invoke it;
        /// this control never calls it.
        /// </summary>
        public Func<ComboBox, ComboBox, TextBox, bool> Validate { get; set; }

        #endregion

        #endregion
    }
}
