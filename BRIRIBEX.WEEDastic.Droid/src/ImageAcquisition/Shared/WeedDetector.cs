using System;
using System.Drawing;
using BRIRIBEX.WEEDastic.ImageAcquisition.Shared.ForTesting;
using BRIRIBEX.WEEDastic.ImageAcquisition.Droid.Helpers;
using Emgu.CV;
using Emgu.CV.Structure;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.Shared
{
    /// <summary>
    /// Detects the weed in a frame by its green (see <see cref="PlantSegmentation"/>) and rates the frame as a
    /// <see cref="PreviewImageQualityLevels"/> value: no plant, plant too small, plant outline blurred, or usable.
    /// Returns either the frame annotated for the preview (the plant's box drawn in the verdict's colour, the rest
    /// dimmed) or, when cropping, the plant's box with a margin cut from the frame.
    /// </summary>
    public class WeedDetector : IWeedDetector, IMockWeedDetector
    {
        /// <summary>Below this share of the frame the green is taken as noise, not a plant.</summary>
        private const double MinimumPlantFraction = 0.005;

        /// <summary>Below this share of the frame the plant is too small to be recognised.</summary>
        private const double MinimumWeedFraction = 0.03;

        /// <summary>Below this edge sharpness the plant is out of focus.</summary>
        private const double MinimumSharpness = 0.12;

        private const int MinimumPlantCells = 12;
        private const double CropMargin = 0.1;

        public Mat ProcessFrame(Image<Bgr, byte> cvImgFrame, out int iResValue, bool cropImage)
        {
            if (cvImgFrame == null)
            {
                throw new ArgumentNullException(nameof(cvImgFrame));
            }

            var segmentation = PlantSegmentation.Analyse(cvImgFrame.Data);
            var quality = Rate(segmentation);
            iResValue = (int)quality;

            return cropImage
                ? Crop(cvImgFrame, quality == PreviewImageQualityLevels.NoWeed ? Rectangle.Empty : segmentation.PlantBounds)
                : Annotate(cvImgFrame, segmentation, quality);
        }

        /// <summary>The annotated frame, as the preview shows it.</summary>
        public Mat ProcessFrameForMock(Image<Bgr, byte> cvImgFrame)
        {
            int quality;
            return ProcessFrame(cvImgFrame, out quality, false);
        }

        private static PreviewImageQualityLevels Rate(PlantSegmentation segmentation)
        {
            if (segmentation.PlantCells < MinimumPlantCells || segmentation.PlantFraction < MinimumPlantFraction)
            {
                return PreviewImageQualityLevels.NoWeed;
            }

            if (segmentation.PlantFraction < MinimumWeedFraction)
            {
                return PreviewImageQualityLevels.WeedToSmall;
            }

            return segmentation.Sharpness < MinimumSharpness
                ? PreviewImageQualityLevels.WeedOutOfFocus
                : PreviewImageQualityLevels.WeedOk;
        }

        /// <summary>The plant's box grown by the margin on every side; the whole frame when there is no plant.</summary>
        private static Mat Crop(Image<Bgr, byte> frame, Rectangle plant)
        {
            var bounds = new Rectangle(Point.Empty, frame.Size);
            if (!plant.IsEmpty)
            {
                var margin = (int)Math.Max(8, CropMargin * Math.Max(plant.Width, plant.Height));
                plant.Inflate(margin, margin);
                bounds.Intersect(plant);
            }

            var source = frame.Data;
            var target = new Image<Bgr, byte>(bounds.Size);
            var pixels = target.Data;
            for (var y = 0; y < bounds.Height; y++)
            {
                for (var x = 0; x < bounds.Width; x++)
                {
                    for (var c = 0; c < 3; c++)
                    {
                        pixels[y, x, c] = source[bounds.Y + y, bounds.X + x, c];
                    }
                }
            }

            return target.Mat;
        }

        private static Mat Annotate(Image<Bgr, byte> frame, PlantSegmentation segmentation, PreviewImageQualityLevels quality)
        {
            var result = new Image<Bgr, byte>(frame.Size);
            var source = frame.Data;
            var pixels = result.Data;
            var box = quality == PreviewImageQualityLevels.NoWeed ? Rectangle.Empty : segmentation.PlantBounds;
            for (var y = 0; y < frame.Height; y++)
            {
                for (var x = 0; x < frame.Width; x++)
                {
                    var keep = box.IsEmpty || box.Contains(x, y);
                    for (var c = 0; c < 3; c++)
                    {
                        pixels[y, x, c] = keep ? source[y, x, c] : (byte)(source[y, x, c] / 2);
                    }
                }
            }

            if (!box.IsEmpty)
            {
                // Green when the photo may be taken, yellow when the plant is too small or blurred.
                var colour = quality == PreviewImageQualityLevels.WeedOk ? new Bgr(0, 255, 0) : new Bgr(0, 255, 255);
                DrawBox(pixels, box, Math.Max(2, Math.Min(frame.Width, frame.Height) / 150), colour);
            }

            return result.Mat;
        }

        private static void DrawBox(byte[,,] pixels, Rectangle box, int thickness, Bgr colour)
        {
            int height = pixels.GetLength(0), width = pixels.GetLength(1);
            for (var y = Math.Max(0, box.Top); y < Math.Min(height, box.Bottom); y++)
            {
                for (var x = Math.Max(0, box.Left); x < Math.Min(width, box.Right); x++)
                {
                    var onEdge = x < box.Left + thickness || x >= box.Right - thickness
                                 || y < box.Top + thickness || y >= box.Bottom - thickness;
                    if (!onEdge)
                    {
                        continue;
                    }

                    pixels[y, x, 0] = (byte)colour.Blue;
                    pixels[y, x, 1] = (byte)colour.Green;
                    pixels[y, x, 2] = (byte)colour.Red;
                }
            }
        }
    }
}
