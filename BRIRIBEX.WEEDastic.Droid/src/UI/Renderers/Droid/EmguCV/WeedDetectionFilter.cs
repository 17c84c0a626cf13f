/*
 * Adapts the weed detector as an image filter: each frame is converted to a BGR image, processed
 * by the detector, copied into the destination, and the detector's quality level is published as a
 * preview-available message. Clones share the same detector and messenger instances.
 */
using System;
using BRIRIBEX.WEEDastic.ImageAcquisition;
using BRIRIBEX.WEEDastic.IoC;
using BRIRIBEX.WEEDastic.UI.Renderers.Emgu;
using Emgu.CV;
using Emgu.CV.Structure;
using MvvmCross.Plugins.Messenger;
using Android.Widget;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    public class WeedDetectionFilter : ImageFilter
    {
        private readonly IEmguCameraViewRenderer<RelativeLayout, Image<Bgr, byte>, Mat> _weedDetector;
        private readonly IMvxMessenger _messenger;

        public WeedDetectionFilter(IEmguCameraViewRenderer<RelativeLayout, Image<Bgr, byte>, Mat> weedDetector) : this(weedDetector, IoCUtil.TryResolve<IMvxMessenger>())
        {
        }


        public WeedDetectionFilter(IEmguCameraViewRenderer<RelativeLayout, Image<Bgr, byte>, Mat> weedDetector, IMvxMessenger messenger)
        {
            if (null == weedDetector)
            {
                throw new ArgumentNullException("weedDetector", "Weed detector must not be NULL.");
            }

            _weedDetector = weedDetector;
            _messenger = messenger;
        }

        public override void ProcessData(Mat sourceImage, Mat destImage)
        {
            int qualityLevel;
            // ProcessData returns nothing, so the detector's frame reaches the caller only by
            // being copied into destImage below.
            var processedFrame = _weedDetector.ProcessFrame(sourceImage.ToImage<Bgr, byte>(), out qualityLevel, false);

            processedFrame.CopyTo(destImage);

            // The integer quality level is converted to message data before sending, so
            // subscribers get a fresh value with every processed frame.
            var messageData = qualityLevel.ToQualityLevel();

            messageData.SendPreviewAvailableMessage(this, _messenger);
        }

        public override object Clone()
        {
            return new WeedDetectionFilter(_weedDetector, _messenger);
        }
    }
}
