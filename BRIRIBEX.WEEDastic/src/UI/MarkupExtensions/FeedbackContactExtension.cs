using System;
using BRIRIBEX.WEEDastic.FeedbackMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using MvvmCross.Platform;
using Xamarin.Forms.Xaml;

namespace BRIRIBEX.WEEDastic.UI.MarkupExtensions
{
    /// <summary>
    /// Markup extension for feedback contact properties.
    /// </summary>
    public class FeedbackContactExtension : IMarkupExtension
    {
        #region Instance fields

        /// <summary>
        /// The XAML constructor resolves both from the Mvx container, so the container must be set
        /// up before such markup is loaded.
        /// </summary>
        private readonly ISettingsManager _settingsManager;
        private readonly IFeedbackContactsProvider _feedbackContactsProvider;

        #endregion

        /// <summary>
        /// Initializes a new instance of the BRIRIBEX.WEEDastic.UI.MarkupExtensions.FeedbackContactExtension class for XAML.
        /// </summary>
        public FeedbackContactExtension() : this(Mvx.Resolve<ISettingsManager>(), Mvx.Resolve<IFeedbackContactsProvider>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the BRIRIBEX.WEEDastic.UI.MarkupExtensions.FeedbackContactExtension class with a custom settings manager and contacts provider for UI testing.
        /// </summary>
        public FeedbackContactExtension([NotNull] ISettingsManager settingsManager, [NotNull] IFeedbackContactsProvider feedbackContactsProvider)
        {
            if (settingsManager == null)
            {
                throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
            }
            if (feedbackContactsProvider == null)
            {
                throw new ArgumentNullException(nameof(feedbackContactsProvider), "feedback contact provider must not be NULL.");
            }
            _settingsManager = settingsManager;
            _feedbackContactsProvider = feedbackContactsProvider;
        }

        /// <summary>
        /// Names a FeedbackContactPropertyTypes member, matched case-sensitively.
        /// </summary>
        public string PropertyType { get; set; }

        /// <summary>
        /// Provides a value for the specified type.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The contact property for the current region.</returns>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            FeedbackContactPropertyTypes propertyType;

            // A null or unknown name yields null instead of throwing.
            if (!Enum.TryParse(PropertyType, out propertyType))
            {
                return null;
            }
            // The contact is chosen by the current region's ToString name.
            return _feedbackContactsProvider.GetContactProperty(propertyType, _settingsManager.CurrentRegion.ToString());
        }
    }
}
