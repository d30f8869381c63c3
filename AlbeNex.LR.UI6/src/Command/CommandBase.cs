/*
 * Wraps a delegate as an ICommand: Execute hands its parameter straight to the action, and
 * CanExecute asks the predicate when one was given, otherwise returns the flag fixed at
 * construction.
 */
using System;
using System.Windows.Input;

using GalaSoft.MvvmLight;

namespace AlbeNex.LR.UI6.Command
{
    class CommandBase : ViewModelBase, ICommand
    {

        Action<object> _action;
        Func<object, bool> _canExecuteFunc;
        bool _canExecute;

        public CommandBase(Action<object> action, bool canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public CommandBase(Action<object> action, Func<object, bool> canExecuteFunc)
        {
            _action = action;
            _canExecuteFunc = canExecuteFunc;
        }

        public bool CanExecute(object parameter)
        {
            // Under the predicate constructor the flag keeps its default false, so a null
            // predicate yields false.
            if (_canExecuteFunc != null)
            {
                return _canExecuteFunc(parameter);
            }

            return _canExecute;
        }

        public event EventHandler CanExecuteChanged;
        
        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
