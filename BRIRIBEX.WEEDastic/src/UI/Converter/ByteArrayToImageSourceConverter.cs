/*
 * One-way converter that turns a bound byte array into an ImageSource through
 * ImageConversionUtils.
 */
using System;
using System.Globalization;
using BRIRIBEX.WEEDastic.Imaging;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Converter
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null maps to null, so no image is shown; any non-byte-array value throws on the
            // cast.
            if (value == null)
            {
                return null;
            }
            return ImageConversionUtils.ToImageSource((byte[]) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
