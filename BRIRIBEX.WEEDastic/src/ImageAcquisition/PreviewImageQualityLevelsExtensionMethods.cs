using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using MvvmCross.Plugins.Messenger;
using BRIRIBEX.WEEDastic.ImageAcquisition.Messages;

namespace  BRIRIBEX.WEEDastic.ImageAcquisition
{
    /// <summary>
    ///     Implements extension methods for classes <see cref="PreviewImageQualityLevels" /> to simplify image quality level
    ///     handling.
    /// </summary>
    public static class PreviewImageQualityLevelsExtensionMethods
    {
        /// <summary>
        ///     Converts the given level to type <see cref="PreviewImageQualityLevels" />.
        /// </summary>
        /// <param name="qualityLevel">The level to convert.</param>
        /// <returns>The converted value.</returns>
        public static PreviewImageQualityLevels ToQualityLevel(this int qualityLevel)
        {
            // A plain cast with no range check, so an int outside the defined members gives an
            // enum value with no name.
            return (PreviewImageQualityLevels) qualityLevel;
        }

        /// <summary>
        ///     Sends a <see cref="PreviewAvailableMessage" />-Message to informit interested parties having subscribed to the
        ///     message,
        ///     that the current preview image is above the given quality level.
        /// </summary>
        /// <param name="qualityLevel">Value of current quality level.</param>
        /// <param name="sender">Object which acts as the sender of the message.</param>
        /// <param name="messenger">Instance of messenger to send message with.</param>
        [TraceAspect]
        public static void SendPreviewAvailableMessage(this PreviewImageQualityLevels qualityLevel, object sender, IMvxMessenger messenger)
        {
            // A missing messenger is only traced; no exception is raised.
            if (messenger == null)
            {
                Trace.TraceWarning("Cannot send Preview Available Message, because Messenger is not available.");
                return;
            }

            // Publishes only when someone has subscribed, so no message is built otherwise.
            if (messenger.HasSubscriptionsFor<PreviewAvailableMessage>())
            {
                messenger.Publish(new PreviewAvailableMessage(sender, qualityLevel));
            }
        }
    }
}
