/*
 * Plain data holders passed with camera events: one carries a grayscale frame alongside a BGR
 * result image, the other a captured bitmap with the camera that took it. Fields are public and
 * assigned unchecked, so nulls pass straight through.
 */
using Android.Graphics;
using Android.Hardware;
using Android.Runtime;
using Android.Support.V4.Util;
using Android.Views;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.Util;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    public class ImagePreviewEventArgs
    {
        public Image<Gray, byte> Yuv420sp;
        public Image<Bgr, byte> Result;

        public ImagePreviewEventArgs(Image<Gray, byte> yuv420sp, Image<Bgr, byte> result)
        {
            Yuv420sp = yuv420sp;
            Result = result;
        }
    }

    public class PictureTakenEventArgs
    {
        public PictureTakenEventArgs(Bitmap bmp, Camera camera)
        {
            Bitmap = bmp;
            Camera = camera;
        }

        public Bitmap Bitmap;
        public Camera Camera;
    }
}
