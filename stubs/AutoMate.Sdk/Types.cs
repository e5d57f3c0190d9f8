// Stand-in for the host SDK's data types that the editors show (not published).
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace AutoMate.Plugins.Types
{
    public class PropertyConditionPickerResult
    {
        public string Name { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
    }

    public class ListGridViewFilterColumnInfo
    {
        public string ColumnName { get; set; }
        public string BindingPath { get; set; }
        public double RelativeSize { get; set; }
    }

    public class MultiSelectComboBoxItem : INotifyPropertyChanged
    {
        private bool isSelected;

        /// <summary>The text of the combo that updated it last.</summary>
        public static string Text { get; set; }

        public string DisplayName { get; set; }
        public object Value { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The combo shows its joined text for whichever item is selected.</summary>
        public override string ToString() => Text;
    }

    /// <summary>One row of a two-column grid: a name and its value.</summary>
    public class TwoColumnDataGridModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}

namespace AutoMate.Plugins.Utilities
{
    /// <summary>A date setting that holds either a date or an expression.</summary>
    public class DateTimeBinder : INotifyPropertyChanged
    {
        private string expression;
        private bool hasExpression;
        private DateTime? date;

        public string Expression { get => expression; set => Set(ref expression, value); }
        public bool HasExpression { get => hasExpression; set => Set(ref hasExpression, value); }
        public DateTime? Date { get => date; set => Set(ref date, value); }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

namespace AutoMate.Constructs.v11.Json
{
    public interface IJsonClient
    {
        JToken ClientJToken { get; }
        string ObjectName { get; }
    }

    /// <summary>What a JSON picker lets the user select.</summary>
    [Flags]
    public enum JsonSelectType
    {
        Null = 0,
        Value = 1,
        Object = 2,
        All = Value | Object,
        ParentName = All | 4,
    }

    public enum JsonPickerMode
    {
        Null,
        Editor,
        Picker,
    }
}

namespace AutoMate.ActionPlugin
{
    public interface IActionUIEBCallback
    {
        string LaunchExpressionBuilder(string expression);
    }
}

namespace AutoMate.Constructs.Security
{
    public class CredentialViewModel
    {
        public string Name { get; set; }
        public string CredConnName { get; set; }
        public bool IsDuplicateName { get; set; }
    }
}
