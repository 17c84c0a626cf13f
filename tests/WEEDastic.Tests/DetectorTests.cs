/*
 * Tests of WeedDetector on drawn frames, and of the camera being freed when the camera view's
 * renderer is disposed. Frame draws a 200x200 brown field with a green square. Rate runs
 * ProcessFrame without cropping and casts the quality it reports to PreviewImageQualityLevels.
 */
using System.Linq;
using BRIRIBEX.WEEDastic.ImageAcquisition;
using BRIRIBEX.WEEDastic.ImageAcquisition.Shared;
using BRIRIBEX.WEEDastic.UI.Controls;
using Emgu.CV;
using Emgu.CV.Structure;
using Stubs.Android;
using Stubs.Phone;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace WEEDastic.Tests
{
    public class DetectorTests
    {
        /// <summary>A 200x200 frame of brown soil with a green square of the given side at (50, 50);
        /// its edge fades over <paramref name="blur"/> pixels.</summary>
        private static Image<Bgr, byte> Frame(int side, int blur = 0)
        {
            var image = new Image<Bgr, byte>(200, 200);
            var pixels = image.Data;
            for (var y = 0; y < 200; y++)
            {
                for (var x = 0; x < 200; x++)
                {
                    // Distance into the square, 0 outside it; green in full once blur pixels in.
                    var inside = System.Math.Min(System.Math.Min(x - 50, 49 + side - x), System.Math.Min(y - 50, 49 + side - y)) + 1;
                    // With blur 25, a pixel 10 in is 0.4 green; from 25 in it is fully green.
                    var green = inside <= 0 ? 0.0 : blur == 0 ? 1.0 : System.Math.Min(1.0, (double)inside / blur);
                    // Channels are blue, green, red. Soil is (55, 85, 120) and full green is (40,
                    // 160, 40).
                    pixels[y, x, 0] = (byte)(55 - 15 * green);
                    pixels[y, x, 1] = (byte)(85 + 75 * green);
                    pixels[y, x, 2] = (byte)(120 - 80 * green);
                }
            }

            return image;
        }

        private static PreviewImageQualityLevels Rate(Image<Bgr, byte> frame)
        {
            int quality;
            // The last argument turns cropping off, so only the reported quality is used.
            new WeedDetector().ProcessFrame(frame, out quality, false);
            return (PreviewImageQualityLevels)quality;
        }

        [Fact]
        public void A_frame_is_rated_by_the_size_and_sharpness_of_its_green()
        {
            Assert.Equal(PreviewImageQualityLevels.NoWeed, Rate(Frame(0)));
            Assert.Equal(PreviewImageQualityLevels.NoWeed, Rate(Frame(10)));
            // A 20-pixel square is found but rated too small; a 10-pixel one is not found at all.
            Assert.Equal(PreviewImageQualityLevels.WeedToSmall, Rate(Frame(20)));
            // A square of OK size with edges blurred over 25 pixels is rated out of focus.
            Assert.Equal(PreviewImageQualityLevels.WeedOutOfFocus, Rate(Frame(100, blur: 25)));
            Assert.Equal(PreviewImageQualityLevels.WeedOk, Rate(Frame(100)));
        }

        [Fact]
        public void Cropping_cuts_the_plant_out_with_a_margin_and_keeps_a_frame_without_plant_whole()
        {
            int quality;
            var plant = new WeedDetector().ProcessFrame(Frame(100), out quality, true);
            // 120 = 100 + 20 leaves a margin around the square. Pixel (5, 5) is soil with red 120,
            // and (60, 60) is inside the square with green 160.
            Assert.Equal(new System.Drawing.Size(120, 120), plant.Size);
            var pixels = plant.ToImage<Bgr, byte>().Data;
            Assert.Equal(120, pixels[5, 5, 2]);
            Assert.Equal(160, pixels[60, 60, 1]);

            // A frame with no green is returned whole, at 200x200.
            var soil = new WeedDetector().ProcessFrame(Frame(0), out quality, true);
            Assert.Equal(new System.Drawing.Size(200, 200), soil.Size);
        }

        [Fact]
        public void The_camera_views_renderer_releases_the_camera_when_the_framework_disposes_it()
        {
            using (var app = new AppSession(camera: CaptureTests.Photo("#7BC043")))
            {
                CaptureTests.OpenCamera(app);
                // While the preview holds the camera, another Open throws.
                Assert.Throws<Java.Lang.RuntimeException>(() => Android.Hardware.Camera.Open());

                // Disposing the camera view's renderer has to free the camera, so the following
                // Open succeeds.
                app.OnUi(() => Platform.GetRenderer(((IElementController)PageText.ShownPage(FormsPlatform.LoadedApplication))
                    .Descendants().OfType<CameraView>().First()).Dispose());
                Android.Hardware.Camera.Open().Release();
            }
        }
    }
}
