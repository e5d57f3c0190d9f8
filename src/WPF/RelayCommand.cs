/*
 * Wraps a delegate and an optional predicate as a WPF ICommand, so a bound control runs the
 * delegate on Execute and asks the predicate whether it is enabled.
 */
using System;
using System.Windows.Input;

namespace AutoMate.Plugins.UI.WPF
{
    public class RelayCommand : ICommand 
    {
        readonly Action<object> m_Execute;
        readonly Predicate<object> m_CanExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// execute is required and null throws ArgumentNullException; canExecute may be null.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
          if (execute == null)
              throw new ArgumentNullException("execute");
          m_Execute = execute;
          m_CanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
          // With no predicate the command is always enabled.
          return m_CanExecute == null ? true : m_CanExecute(parameter);
        }

        /// <summary>
        /// Subscriptions are forwarded to CommandManager.RequerySuggested, so WPF itself prompts
        /// re-checking CanExecute and this class never raises the event.
        /// </summary>
        public event EventHandler CanExecuteChanged 
        {
          add { CommandManager.RequerySuggested += value; }
          remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
          m_Execute(parameter);
        }
    }
}
