/*
 * View model for the feedback page: it holds the typed text and sends it by email through
 * IFeedbackManager. A success alert closes the page, and a failure alert leaves it open. IsBusy
 * combines an explicit flag with a one-second window after it was last set, which blocks repeated
 * sends and back navigation. SendFeedback sets the flag before sending and clears it in finally,
 * but the window keeps IsBusy true for up to a second afterwards.
 */
using System;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt.UI.ViewModels
{
    public class FeedbackViewModel : BaseViewModelWithPropertyChangedNotification<BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void>, INavigationController
    {
        private readonly ILocalizationManager _localizationManager;
        private readonly IFeedbackManager _feedbackManager;
        private readonly IUserInteraction _userInteraction;

        private string _feedback;

        /// <summary>
        /// Raw busy flag; the IsBusy getter adds the time window on top of it.
        /// </summary>
        internal bool _isBusy;
        /// <summary>
        /// Length in seconds of the window after _lastBusyTime during which IsBusy stays true.
        /// </summary>
        private const double ButtonDelay = 1d;
        /// <summary>
        /// Starts at construction time, so IsBusy is true for the first second after the view model
        /// is created.
        /// </summary>
        internal DateTime _lastBusyTime = DateTime.Now;

        [TraceAspect]
        public FeedbackViewModel([NotNull] IMvxJsonConverter jsonConverter,
                                 [NotNull] ILocalizationManager localizationManager,
                                 [NotNull] IFeedbackManager feedbackManager,
                                 [NotNull] IUserInteraction userInteraction,
                                 [NotNull] INavigationControllerRegistry navigationControllerRegistry)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (localizationManager == null)
            {
                throw new ArgumentNullException(nameof(localizationManager), "Localization manager must not be NULL.");
            }

            if (feedbackManager == null)
            {
                throw new ArgumentNullException(nameof(feedbackManager), "Feedback manager must not be NULL.");
            }

            if (userInteraction == null)
            {
                throw new ArgumentNullException(nameof(userInteraction), "User interaction must not be NULL.");
            }

            if (navigationControllerRegistry == null)
            {
                throw new ArgumentNullException(nameof(navigationControllerRegistry), "Navigation controller registry must not be NULL");
            }

            _localizationManager = localizationManager;
            _feedbackManager = feedbackManager;
            _userInteraction = userInteraction;
        }

        public string Feedback
        {
            get
            {
                return _feedback;
            }
            set
            {
                if (value == _feedback)
                {
                    return;
                }

                _feedback = value;
                OnPropertyChanged("Feedback");
            }
        }

        public ICommand SendFeedbackCommand
        {
            get
            {
                // A new command is created on each read, and its can-execute always returns true;
                // repeat presses are blocked by the IsBusy check inside SendFeedback.
                return new MvxCommand(SendFeedback,
                    () => true);
            }
        }

        [TraceAspect]
        public void SendFeedback()
        {
            try
            {
                // Returns when a send is in progress or less than a second has passed since the
                // flag was last set.
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;

                // A false completion throws FeedbackException inside the callback. The catch
                // blocks below see it only if the sender invokes the callback before
                // SendEmailWithFeedback returns.
                _feedbackManager.SendEmailWithFeedback(Feedback, emailHasSend =>
                    {
                        if (!emailHasSend)
                        {
                            throw new FeedbackException();
                        }

                        var message = _localizationManager.GetLocalizedString("FeedbackSuccessfullySent");
                        _userInteraction.Alert(message, () =>
                        {
                            // Closing happens only after the user dismisses the success alert.
                            Close(this);
                        }, "Feedback", "OK");
                    });
            }
            catch (FeedbackException)
            {
                var message = _localizationManager.GetLocalizedString("CouldNotSendFeedback");
                _userInteraction.Alert(message, null, "Feedback", "OK");
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed. Could not send feedback. Reason: " + ex);
                var message = _localizationManager.GetLocalizedString("CouldNotSendFeedback");
                _userInteraction.Alert(message, null, "Feedback", "OK");
            }
            finally
            {
                // Clears the raw flag, but _lastBusyTime is kept, so the window still applies.
                IsBusy = false;
            }
        }

        public override bool IsBusy
        {
            get
            {
                // Example: set busy at t=0 and cleared at t=0.2s; the getter keeps returning true
                // until just after t=1.0s.
                return _isBusy || !IsButtonTimeoutElapsed();
            }
            set
            {
                SetProperty(ref _isBusy, value, "IsBusy");
                if (_isBusy)
                {
                    // The time is recorded only when becoming busy, so clearing the flag does not
                    // restart the window.
                    _lastBusyTime = DateTime.Now;
                }
            }
        }

        private bool IsButtonTimeoutElapsed()
        {
            // Strictly greater than one second; at exactly one second the window is still open.
            if (DateTime.Now - _lastBusyTime > TimeSpan.FromSeconds(ButtonDelay))
            {
                return true;
            }

            return false;
        }

        public override bool CanNavigateBack
        {
            get
            {
                // IsBusy already includes the window check, so back navigation is blocked while
                // busy or within one second of the last busy start.
                return !IsBusy && IsButtonTimeoutElapsed();
            }
        }
    }
}
