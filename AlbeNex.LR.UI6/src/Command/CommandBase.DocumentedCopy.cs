using System;

namespace AlbeNex.LR.UI6.Command
{
    // Simplified version of GalaSoft.MvvmLight.Command.RelayCommand
    // This class has been re-implemented to get around WPF's mandate that CanExecuteChanged be called on the Main thread.
    // Our code mostly does not require this extra confinement (and in fact several tasks actually demand it NOT happen on the Main thread.)
    // For flexibility, we have disabled this behavior in this class.
    // This is particularly important when CanExecuteChanged is called (and is seeking to wake up InputBindings, e.g. buttons)
    // at the same time the main appear event is trying to acquire the Main thread, but can't because the Main thread has a modal message box
    // going, and cannot continue...
    internal class CommandBase : GalaSoft.MvvmLight.ViewModelBase, System.Windows.Input.ICommand
    {
        private Action<object> _action;
        private Func<object, bool> _canExecuteFunc = null;
        private bool _canExecute;
        /// <summary>
        /// The flag is fixed for the command's lifetime, and CanExecute returns it unchanged.
        /// </summary>
        public CommandBase(Action<object> action, bool canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        /// <summary>
        /// If canExecuteFunc is null, CanExecute falls back to the flag, which stays false here.
        /// </summary>
        public CommandBase(Action<object> action, Func<object, bool> canExecuteFunc)
        {
            _action = action;
            _canExecuteFunc = canExecuteFunc;
        }

        public bool CanExecute(object parameter)
        {
            // A supplied delegate always takes precedence over the fixed flag.
            if (_canExecuteFunc != null)
                return _canExecuteFunc(parameter);

            return _canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Runs the action without consulting CanExecute; WPF controls check it before calling.
        /// </summary>
        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
