/*
 * One-way converter that negates a boolean, e.g. binding IsEnabled to the opposite of a flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Converter
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool target throws here; a null or non-bool value throws on the cast.
            if (targetType != typeof (bool))
            {
                throw new InvalidOperationException("The target must be a boolean");
            }

            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
