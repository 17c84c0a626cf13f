/*
 * A messenger message that reports the quality level of the latest camera preview; the capturing
 * screen reads it to decide whether the shutter may release.
 */
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Messages
{
    public class PreviewAvailableMessage : MvxMessage
    {
        public PreviewAvailableMessage(object sender, PreviewImageQualityLevels quality)
            : base(sender)
        {
            Quality = quality;
        }

        public PreviewImageQualityLevels Quality { get; private set; }
    }
}
