// A command that runs the given action, when the given condition (if any) allows it.
using System;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // With no condition, every parameter is allowed.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Does not consult CanExecute itself.
            _execute(parameter);
        }

        /// <summary>
        /// Only this method raises CanExecuteChanged; call it when the condition's inputs change so
        /// that bound controls ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Reading the event into a local first means a handler removed after the null check
            // cannot turn the call into one on null.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
