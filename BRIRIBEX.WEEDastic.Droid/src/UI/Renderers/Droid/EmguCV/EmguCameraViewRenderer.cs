/*
 * Registers this renderer for CameraView on Android, using one provider type for both preview
 * frames and photos; CapturePhoto hands off to that provider and throws InvalidOperationException
 * when none is set.
 */
using System;
using Android.Content;
using Android.Media;
using BRIRIBEX.WEEDastic.UI.Renderers.EmguCV;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BRIRIBEX.WEEDastic.UI.Controls.CameraView), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV.EmguCameraViewRenderer))]

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    public class EmguCameraViewRenderer : EmguCameraViewRendererWithWeedDetectorBase<EmguCameraBasedPreviewAndPhotoProvider, EmguCameraBasedPreviewAndPhotoProvider, Android.Widget.RelativeLayout>, IContextProvider
    {
        public override void CapturePhoto()
        {
            if (null == PhotoProvider)
            {
                throw new InvalidOperationException("Cannot capture a photo when photo provider is NULL.");
            }


            PhotoProvider.CaptureImage();
        }

        /// <summary>
        /// Gives the renderer's Android Context to callers that see it only as IContextProvider.
        /// </summary>
        Context IContextProvider.Context
        {
            get { return Context; }
        }
    }
}
