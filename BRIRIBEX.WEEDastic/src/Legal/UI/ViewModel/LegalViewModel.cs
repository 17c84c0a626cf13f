/*
 * View model for the legal page, parameterised with Void, that exposes the localized data privacy
 * text.
 */
using BRIRIBEX.WEEDastic.ConditionsOfUse;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.Legal.UI.ViewModel
{
    public class LegalViewModel : BaseViewModelWithPropertyChangedNotification<Void>
    {
        #region _fields
        private ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;

        #endregion

        #region public properties
        /// <summary>
        /// Evaluated anew on each read by asking the injected checker; nothing is cached in this
        /// view model.
        /// </summary>
        public string LocalizedDataPrivacy => _termsAndConditionsVersionChecker.GetLocalizedDataPrivacy();
        #endregion

        /// <summary>
        /// The JSON converter and navigation registry go to the base class; only the terms checker
        /// is kept here.
        /// </summary>
        public LegalViewModel(IMvxJsonConverter jsonConverter, INavigationControllerRegistry navigationControllerRegistry, ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker) : base(jsonConverter, navigationControllerRegistry)
        {
            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker;
        }
    }
}
