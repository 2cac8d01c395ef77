// Stand-in for Xamarin.CommunityToolkit.ObjectModel.AsyncCommand and AsyncCommand<T>: commands that run a task-returning delegate.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class AsyncCommand : ICommand
    {
        private readonly Func<Task> _execute;

        public AsyncCommand(Func<Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// CanExecute is always true and CanExecuteChanged is never raised, though the toolkit's
        /// command can take a canExecute delegate.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await _execute();
    }

    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;

        public AsyncCommand(Func<T, Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await _execute((T)parameter);
    }
}
