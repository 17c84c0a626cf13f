using System;
using System.IO;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Imaging
{
    /// <summary>
    /// Extension methods for image conversions.
    /// </summary>
    public static class ImageConversionUtils
    {
        /// <summary>
        /// Converts the given high resolution <see cref="Entities.HiResImage"/> to a Base64 string.
        /// </summary>
        /// <param name="image">The image to convert. Must not be <c>NULL</c>.</param>
        /// <returns>The image as Base64 encoded string.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="image"/> is <c>NULL</c>.</exception>
        public static string ToBase64EncodedString(this Entities.HiResImage image)
        {
            if (image == null) throw new ArgumentNullException(nameof(image), "Image must not be NULL.");

            // Base64 grows the payload by four characters for every three bytes, so a 3 MB image
            // becomes roughly a 4 MB string.
            return Convert.ToBase64String(image.RawData);
        }

        /// <summary>
        /// Converts the given high resolution image to an <see cref="ImageSource"/> suitable for Xamarin forms.
        /// </summary>
        /// <param name="image">The image to convert. Must not be <c>NULL</c>.</param>
        /// <returns>An <see cref="ImageSource"/> suitable for Xamarin forms.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="image"/> is <c>NULL</c>.</exception>
        public static ImageSource ToImageSource(this Entities.HiResImage image)
        {
            if (image == null) throw new ArgumentNullException(nameof(image), "Image must not be NULL.");

            // This delegates to the byte array overload, which also rejects a null RawData.
            return ToImageSource(image.RawData);
        }

        /// <summary>
        /// Converts the given raw image to an <see cref="ImageSource"/> suitable for Xamarin forms.
        /// </summary>
        /// <param name="rawImage">The raw image to convert. Must not be <c>NULL</c>.</param>
        /// <returns>An <see cref="ImageSource"/> suitable for Xamarin forms.</returns>
        public static ImageSource ToImageSource(this byte[] rawImage)
        {
            if (rawImage == null) throw new ArgumentNullException(nameof(rawImage), "Raw image must not be NULL.");

            // FromStream calls this factory each time the image loads, so every load gets a fresh
            // stream over the same array instead of a consumed or disposed one.
            return ImageSource.FromStream(() =>
            {
                var ms = new MemoryStream(rawImage);
                // Position is reset to 0 so the reader starts at the first byte; a new
                // MemoryStream already starts there, so this is only a guard.
                ms.Flush();
                ms.Position = 0;
                return ms;
            });
        }
    }
}
