/*
 * Value converter that turns ItemTappedEventArgs into the tapped item, so a list tap can hand that
 * item to a bound command; converting back is not implemented.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Behaviours
{
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var itemTappedEventArgs = value as ItemTappedEventArgs;

            // Any other value, null included, throws rather than passing through.
            if (itemTappedEventArgs == null)
            {
                throw new ArgumentException("Expected TappedEventArgs as value", "value");
            }

            return itemTappedEventArgs.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
