// Stand-in for MvvmCross 5 (MvvmCross.Core.ViewModels): ICommand implementations over delegates.
using System;
using System.Globalization;
using System.Windows.Input;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public class MvxCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// This stub uses a plain event that holds handlers strongly, whereas MvvmCross by default
        /// keeps CanExecuteChanged subscribers through weak references.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute() => _canExecute == null || _canExecute();

        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
                _execute();
        }

        public void Execute(object parameter) => Execute();

        public void RaiseCanExecuteChanged() =>
            MvxMainThread.Run(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
    }

    public class MvxCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        public bool CanExecute(object parameter) => CanExecute(Cast(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }

        public void Execute(object parameter) => Execute(Cast(parameter));

        private static T Cast(object parameter)
        {
            if (parameter is T typed)
                return typed;
            if (parameter == null)
                return default(T);
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(parameter, target, CultureInfo.InvariantCulture);
        }
    }
}
