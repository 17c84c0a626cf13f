/*
 * Messenger message with no payload besides its sender, signalling a recognition selection.
 */
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.WeedRecognition.Messages
{
    public class RecognitionSelectionMessage : MvxMessage
    {
        public RecognitionSelectionMessage(object sender)
            : base(sender)
        {
        }
    }
}
