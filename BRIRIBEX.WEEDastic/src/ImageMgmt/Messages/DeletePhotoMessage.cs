/*
 * MvvmCross messenger message asking for a photo to be deleted; ImageId is set only by the
 * two-argument constructor, otherwise it is Guid.Empty.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.ImageMgmt.Messages
{
    public class DeletePhotoMessage : MvxMessage
    {
        public DeletePhotoMessage(object sender)
            : base(sender)
        {
        }

        public DeletePhotoMessage(object sender, Guid imageId)
            : this(sender)
        {
            ImageId = imageId;
        }

        public Guid ImageId { get; private set; }
    }
}
