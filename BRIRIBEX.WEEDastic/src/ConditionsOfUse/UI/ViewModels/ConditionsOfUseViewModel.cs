/*
 * View model for the conditions-of-use screen. The JSON converter and the navigation registry go
 * to the base class, and the text to show is fetched from the version checker each time
 * LocalizedConditionsOfUse is read.
 */
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.Navigation;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.UI;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse.UI.ViewModels
{
    public class ConditionsOfUseViewModel : BaseViewModelWithPropertyChangedNotification<Void>
    {
        #region fields
        /// <summary>
        /// Set once in the constructor and only used to fetch the localized text.
        /// </summary>
        private ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;
        #endregion

        public ConditionsOfUseViewModel(IMvxJsonConverter jsonConverter,
            INavigationControllerRegistry navigationControllerRegistry,
            ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker)
            : base(jsonConverter, navigationControllerRegistry)
        {
            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker;
        }

        public string LocalizedConditionsOfUse
        {
            // Nothing is stored here, so each binding read calls the checker again.
            get { return _termsAndConditionsVersionChecker.GetLocalizedConditionsOfUse(); }
        }
    }
}
