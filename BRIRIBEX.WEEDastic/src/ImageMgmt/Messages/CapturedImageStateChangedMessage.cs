/*
 * MvvmCross messenger message announcing that a captured image's state changed; ImageId stays
 * Guid.Empty when the sender-only constructor is used.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.ImageMgmt.Messages
{
    public class CapturedImageStateChangedMessage : MvxMessage
    {
        public CapturedImageStateChangedMessage(object sender)
            : base(sender)
        {
        }

        public CapturedImageStateChangedMessage(object sender, Guid imageId)
            : this(sender)
        {
            ImageId = imageId;
        }

        public Guid ImageId { get; private set; }
    }
}
