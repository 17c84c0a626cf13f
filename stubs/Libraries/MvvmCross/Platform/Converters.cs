// Stand-in for MvvmCross 5 (MvvmCross.Platform.Converters): value converter contract (the app only imports the namespace).
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
