// Stand-in for MvvmCross commands (not served by any registry): only the members PortalGenius calls.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Commands run their delegate only while the optional predicate allows it, and a parameter of
    /// another type reaches the delegate as default; the async command also refuses to run again
    /// until its task ends.
    /// </summary>
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : this(p => { execute(p); return Task.CompletedTask; }, canExecute) { }

        protected MvxCommand(Func<T, Task> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter) => _canExecute == null || _canExecute(Cast(parameter));

        public void Execute(object parameter) => ExecuteAsync(parameter);

        public virtual Task ExecuteAsync(object parameter = null) => CanExecute(parameter) ? Run(parameter) : Task.CompletedTask;

        protected Task Run(object parameter) => _execute(Cast(parameter));

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        private static T Cast(object parameter) => parameter is T value ? value : default;
    }

    public class MvxCommand : MvxCommand<object>
    {
        public MvxCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? null : _ => canExecute()) { }
    }

    /// <summary>Like MvvmCross's, it cannot run again while its task runs.</summary>
    public class MvxAsyncCommand : MvxCommand<object>
    {
        private bool _isRunning;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? null : _ => canExecute()) { }

        public override bool CanExecute(object parameter) => !_isRunning && base.CanExecute(parameter);

        public override async Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecute(parameter))
            {
                return;
            }
            _isRunning = true;
            RaiseCanExecuteChanged();
            try
            {
                await Run(parameter);
            }
            finally
            {
                _isRunning = false;
                RaiseCanExecuteChanged();
            }
        }
    }
}
