// Stand-in for MvvmCross 5 (MvvmCross.Core.ViewModels): INotifyPropertyChanged base that raises on the UI thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>As in MvvmCross, the event is raised on the UI thread (inline when already there).</summary>
        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            var args = new PropertyChangedEventArgs(whichProperty);
            MvxMainThread.Run(() => PropertyChanged?.Invoke(this, args));
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(GetPropertyName(property));
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property?.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("Expression must name a property, e.g. () => Name", nameof(property));
        }
    }
}
