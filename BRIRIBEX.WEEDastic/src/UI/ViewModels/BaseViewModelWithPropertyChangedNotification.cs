using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.UI.ViewModels
{
    /// <summary>
    /// Base view model with start data of type <typeparamref name="TInit"/> that notifies property
    /// changes and keeps a busy flag.
    /// </summary>
    public abstract class BaseViewModelWithPropertyChangedNotification<TInit> : BaseViewModel<TInit>
    {
        private bool _isBusy;
        private DateTime _lastBusyTime = DateTime.MinValue;

        protected BaseViewModelWithPropertyChangedNotification(
            IMvxJsonConverter jsonConverter,
            INavigationControllerRegistry navigationControllerRegistry)
            : base(jsonConverter, navigationControllerRegistry)
        {
        }

        /// <summary>
        /// How long, in seconds, <see cref="BreakExecution"/> holds back after the view model
        /// became busy.
        /// </summary>
        public int BusyTimeInSeconds { get; set; }

        /// <summary>
        /// Whether the view model is performing a long running task.
        /// </summary>
        public virtual bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                if (value)
                {
                    _lastBusyTime = DateTime.Now;
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns <c>TRUE</c> while less than <see cref="BusyTimeInSeconds"/> have passed since the
        /// view model last became busy, i.e. a new action should not start yet.
        /// </summary>
        protected bool BreakExecution()
        {
            return DateTime.Now - _lastBusyTime < TimeSpan.FromSeconds(BusyTimeInSeconds);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(property);
        }
    }
}
