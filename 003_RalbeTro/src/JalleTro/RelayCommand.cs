/*
 * Wraps a delegate as a WPF ICommand. Execute runs the stored action with the command parameter,
 * then writes a trace line that names the command and shows the parameter. The constructors that
 * take a parameterless Action adapt it into an Action<object> that ignores the parameter.
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF's global requery
 * signal drives it.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace JalleTro
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        private readonly string _name;
        
        /// <summary>
        /// The lambda drops the command parameter, so the wrapped action never sees it.
        /// </summary>
        public RelayCommand(Action execute, string name)
            : this(obj => execute(), null, name)
        {
        }

        /// <summary>
        /// Without a name the command is traced under the name of the action's method.
        /// </summary>
        public RelayCommand(Action execute)
            : this(execute, execute?.Method.Name)
        {
        }

        public RelayCommand(Action<object> execute, string name)
            : this(execute, null, name)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute, string name)
        {
            // A null Action<object> is rejected here, so Execute can call _execute without a
            // check.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
            _name = name;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the static CommandManager event, not stored on this
            // instance.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
            // The trace line is written after the action returns, so nothing is logged if the
            // action throws; a null parameter prints as empty parentheses, e.g. "Command:
            // Save();".
            Trace.WriteLine("Command: "+ _name+"("+(parameter?.ToString() ?? "")+");");
        }
    }
}
