/*
 * A messenger message with no payload that asks the capturing screen to take a photo.
 */
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Messages
{
    public class TakePhotoMessage : MvxMessage
    {
        public TakePhotoMessage(object sender) : base(sender)
        {
        }
    }
}
