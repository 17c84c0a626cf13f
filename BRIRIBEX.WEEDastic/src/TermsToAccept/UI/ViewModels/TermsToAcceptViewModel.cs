/*
 * Shows two switches whose values gate AcceptCommand. The command can run only when both are on
 * and nothing is running. It records both acceptances through the terms checker and saves the
 * settings. Afterwards it shows the root page, plus the tutorial while that is still due, or
 * closes the page, as the start parameter chose. A failure is traced and leaves the page open.
 */
using System;
using BRIRIBEX.WEEDastic.ConditionsOfUse;
using BRIRIBEX.WEEDastic.ConditionsOfUse.UI.ViewModels;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Legal.UI.ViewModel;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.Tutorial.ViewModels;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.TermsToAccept.UI.ViewModels
{
    /// <summary>
    /// Asks the user to accept the conditions of use and the data privacy; both must be accepted.
    /// </summary>
    public class TermsToAcceptViewModel : BaseViewModelWithPropertyChangedNotification<TermsToAcceptParameter>
    {
        private readonly ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;
        private readonly ISettingsManager _settingsManager;
        private readonly ILocalizationManager _localizationManager;
        /// <summary>
        /// Taken from the start parameter in RealInit; it decides whether a successful accept goes
        /// to the root page or closes this page.
        /// </summary>
        private bool _navigateToRoot;
        private bool _isConditionsOfUseAccepted;
        private bool _isDataPrivacyAccepted;
        private MvxCommand _acceptCommand;

        public TermsToAcceptViewModel(
            [NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker,
            [NotNull] ISettingsManager settingsManager,
            [NotNull] ILocalizationManager localizationManager)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (termsAndConditionsVersionChecker == null) throw new ArgumentNullException(nameof(termsAndConditionsVersionChecker));
            if (settingsManager == null) throw new ArgumentNullException(nameof(settingsManager));
            if (localizationManager == null) throw new ArgumentNullException(nameof(localizationManager));

            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker;
            _settingsManager = settingsManager;
            _localizationManager = localizationManager;
        }

        protected override void RealInit(TermsToAcceptParameter parameter)
        {
            // A null parameter counts as false, so the page simply closes after accepting.
            _navigateToRoot = parameter != null && parameter.NavigateToRoot;
        }

        public string ConditionsOfUseText => _localizationManager.GetLocalizedString("TermsToAccept_ConditionsOfUse");

        public string DataPrivacyText => _localizationManager.GetLocalizedString("TermsToAccept_DataPrivacy");

        public bool IsConditionsOfUseAccepted
        {
            get { return _isConditionsOfUseAccepted; }
            set
            {
                _isConditionsOfUseAccepted = value;
                OnPropertyChanged();
                // Each switch refreshes the command's enabled state so the accept button follows
                // both switches.
                AcceptCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsDataPrivacyAccepted
        {
            get { return _isDataPrivacyAccepted; }
            set
            {
                _isDataPrivacyAccepted = value;
                OnPropertyChanged();
                AcceptCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public MvxCommand ShowConditionsOfUseCommand => new MvxCommand(() => ShowViewModel<ConditionsOfUseViewModel>());

        public MvxCommand ShowDataPrivacyCommand => new MvxCommand(() => ShowViewModel<LegalViewModel>());

        /// <summary>
        /// Stores both acceptances; enabled once both switches are on.
        /// </summary>
        public MvxCommand AcceptCommand
        {
            get
            {
                // Created once and kept, so RaiseCanExecuteChanged in the switch setters reaches
                // the same instance the view is bound to; IsBusy also blocks it while an accept is
                // running.
                return _acceptCommand ?? (_acceptCommand = new MvxCommand(
                           Accept,
                           () => IsConditionsOfUseAccepted && IsDataPrivacyAccepted && !IsBusy));
            }
        }

        /// <summary>
        /// async void, so every exception is caught here; the steps run in order: conditions of use
        /// (awaited), data privacy, then a save of all settings.
        /// </summary>
        private async void Accept()
        {
            try
            {
                IsBusy = true;
                await _termsAndConditionsVersionChecker.AcceptConditionsOfUse();
                _termsAndConditionsVersionChecker.AcceptDataPrivacy();
                await _settingsManager.SaveAsync();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Accepting the terms failed: " + ex.Message);
                // Leaving here still runs the finally block, which clears IsBusy, and skips
                // navigation, so the user stays on the page and can try again.
                return;
            }
            finally
            {
                IsBusy = false;
            }

            if (_navigateToRoot)
            {
                // The root page is shown first, so the tutorial opens as a modal on top of it.
                ShowRootViewModel();

                // As at the start: after the terms, the tutorial follows once.
                if (_settingsManager.ShowTutorial)
                {
                    ShowViewModelModal<TutorialViewModel>();
                }
            }
            else
            {
                // Only reached after every step succeeded.
                Close(this);
            }
        }

        /// <summary>
        /// The terms must be accepted; back is refused.
        /// </summary>
        public override bool CanNavigateBack => false;
    }
}
