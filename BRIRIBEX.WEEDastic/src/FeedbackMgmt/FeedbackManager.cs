/*
 * Sends feedback and missing-weed emails to the contact for the user's current region, with the
 * default contact as cc. Each message is extended with a diagnostic footer holding the user ID,
 * app version, device model and OS version. Completion is reported through the optional callback
 * passed to the email sender.
 */
using System;
using System.Text;
using BRIRIBEX.WEEDastic.Communication;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt
{
    public class FeedbackManager : IFeedbackManager
    {
        private readonly ISettingsManager _settingsManager;
        private readonly IEmailSender _emailSender;
        private readonly IDeviceService _deviceService;
        private readonly IFeedbackContactsProvider _feedbackContactsProvider;

        [TraceAspect]
        public FeedbackManager([NotNull] ISettingsManager settingsManager,
                               [NotNull] IEmailSender emailSender,
                               [NotNull] IDeviceService deviceService,
                               [NotNull] IFeedbackContactsProvider feedbackContactsProvider)
        {
            if (settingsManager == null)
            {
                throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
            }

            if (emailSender == null)
            {
                throw new ArgumentNullException(nameof(emailSender), "Email sender must not be NULL.");
            }

            if (deviceService == null)
            {
                throw new ArgumentNullException(nameof(deviceService), "Device service must not be NULL.");
            }

            if (feedbackContactsProvider == null)
            {
                throw new ArgumentNullException(nameof(feedbackContactsProvider), "Feedback contacts provider must not be NULL.");
            }

            _settingsManager = settingsManager;
            _emailSender = emailSender;
            _deviceService = deviceService;
            _feedbackContactsProvider = feedbackContactsProvider;
        }

        [TraceAspect]
        public void SendEmailWithFeedback(string message, Action<bool> completeAction = null)
        {
            // The region enum is turned into its string form to match the contact dictionary keys;
            // an unknown region resolves to the default contact.
            string toDeveloper = _feedbackContactsProvider.GetContactForRegion(_settingsManager.CurrentRegion.ToString()).EmailAddress;

            string ccDeveloper = _feedbackContactsProvider.GetContactForRegion(string.Empty).EmailAddress;
            // When the region contact is the default contact, both addresses are equal and the cc
            // is dropped to avoid mailing the same address twice.
            if (toDeveloper.Equals(ccDeveloper))
            {
                ccDeveloper = null;
            }

            AddAdditionalInfos(ref message);
            // The subject is the localized app name followed by " feedback"; a dropped cc is
            // passed as an empty string, not null.
            _emailSender.SendEmail(toDeveloper, string.Format("{0} feedback", Localization.AppName), message, ccDeveloper ?? string.Empty, completeAction);
        }

        public void SendEmailWithMissingWeed(string imageId, Action<bool> completeAction = null)
        {
            var toDeveloper = FindRegionRecipientEmail(_settingsManager.CurrentRegion.ToString());
            var ccDeveloper = FindRegionRecipientEmail(string.Empty);
            var message = string.Format("Image Id: {0}", imageId);
            AddAdditionalInfos(ref message);
            // Same deduplication as SendEmailWithFeedback, done inline: with no regional entry
            // both lookups return the default contact, so the cc becomes an empty string.
            _emailSender.SendEmail(toDeveloper, "Weed not found", message, toDeveloper.Equals(ccDeveloper) ? string.Empty : ccDeveloper, completeAction);
        }

        /// <summary>
        /// Rewrites the caller's message through the ref parameter. The original text comes first,
        /// then a line break, a separator line and four labelled lines.
        /// </summary>
        private void AddAdditionalInfos(ref string message)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(message);

            stringBuilder.AppendLine();
            stringBuilder.AppendLine("--------------------------------------------------");
            // The labelled lines end in explicit "\r\n", while the preceding AppendLine calls use
            // Environment.NewLine, so line endings may differ by platform.
            stringBuilder.AppendFormat("User ID: {0}\r\n", _settingsManager.UserId);
            stringBuilder.AppendFormat("PCL assembly version: {0}\r\n", Diagnostics.ApplicationVersionProvider.ToCanonicalName(Diagnostics.ApplicationVersionProvider.Version));
            stringBuilder.AppendFormat("Model: {0}\r\n", _deviceService.Model);
            stringBuilder.AppendFormat("OS version: {0}\r\n", _deviceService.OSVersion);

            message = stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the EmailAddress of whatever contact the provider resolves for the given region
        /// string, including the default fallback.
        /// </summary>
        private string FindRegionRecipientEmail(string regionAsString)
        {
            return _feedbackContactsProvider.GetContactForRegion(regionAsString).EmailAddress;
        }
    }
}
