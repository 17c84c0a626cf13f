/*
 * Value converters and a template selector for the recognition list. Each converter casts its
 * input directly and works one way, and every ConvertBack throws NotSupportedException. The star
 * converter's probability thresholds are shared: ProbabilityToBoolConverter uses OneStarsRate as
 * its cut-off. WeedRecognitionSelector picks a data template from each item's WeedItemType.
 */
using System;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.Views
{
    public class BoolToColorConverter : IValueConverter
    {
        /// <summary>
        /// These properties hold only the input and the color string of the most recent Convert
        /// call.
        /// </summary>
        public bool IsSuggested { get; private set; }
        public string Color { get; private set;}


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var converter = new ColorTypeConverter();
            // A null value or a value that is not a boxed bool throws here.
            IsSuggested = (bool) value;
            if (IsSuggested)
            {
                Color = "#2263B32E";
                return converter.ConvertFromInvariantString(Color);
            }
            Color = "#FFFFFF";
            return converter.ConvertFromInvariantString(Color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ProbabilityToBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true from 0.9 upward, the point where the first star starts. For example,
            // 0.9 gives true and 0.89 gives false. NaN also gives true, because NaN < 0.9 is
            // false.
            return !((double) value < ProbabilityToStarImageConverter.OneStarsRate);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ProbabilityToStarImageConverter : IValueConverter
    {
        public string ImageName { get; private set; }

        /// <summary>
        /// Together the rates form these bands: one star in [0.9, 0.95), two stars in [0.95, 0.98),
        /// and three stars at 0.98 and above.
        /// </summary>
        public const double ThreeStarsRate = 0.98;
        public const double TwoStarsRate = 0.95;
        public const double OneStarsRate = 0.9;

        public const string ThreeStarsRateImage = "three_stars_rate";
        public const string TwoStarsRateImage = "two_stars_rate";
        public const string OneStarsRateImage = "one_stars_rate";

        /// <summary>
        /// Records the name in ImageName before loading, so the property reflects the last image
        /// chosen.
        /// </summary>
        private ImageSource GetSourceFromString(string imageUrl)
        {
            ImageName = imageUrl;
            return ImageSource.FromFile(ImageName);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var probability = (double) value;
            if (probability < OneStarsRate)
            {
                return GetSourceFromString(string.Empty);
            }

            // Worked example: 0.96 fails the first check and this one, then matches the next range
            // and gets two stars.
            if (probability < TwoStarsRate && probability >= OneStarsRate)
            {
                return GetSourceFromString(OneStarsRateImage);
            }

            if (probability < ThreeStarsRate && probability >= TwoStarsRate)
            {
                return GetSourceFromString(TwoStarsRateImage);
            }
                
            // Reached for 0.98 and above, including values over 1, and also for NaN, since every
            // comparison above is false for NaN.
            return GetSourceFromString(ThreeStarsRateImage);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SelectionToColorConverter : IValueConverter
    {
        public bool IsSelected { get; private set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-bool value makes this cast throw, as in the other converters.
            IsSelected = (bool) value;
            if (IsSelected)
            {
                return Color.FromHex("63b32e");
            }

            return Color.FromHex("dee3da");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SelectionToImageConverter : IValueConverter
    {
        public bool IsSelected { get; private set; }
        public string ImageName { get; private set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Chooses between two image names by the bool value and records the chosen name in
            // ImageName.
            IsSelected = (bool) value;
            if (IsSelected)
            {
                return GetSourceFromString("selected_icon");
            }

            return GetSourceFromString("unselected_icon");
        }

        private  ImageSource GetSourceFromString(string imageUrl)
        {
            ImageName = imageUrl;
            return ImageSource.FromFile(ImageName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class WeedRecognitionSelector : DataTemplateSelector
    {
        public DataTemplate WeedTemplate { get; set; }
        public DataTemplate ButtonTemplate { get; set; }
        public DataTemplate TitleTemplate { get; set; }

        public DataTemplate UnrecognizedInformationTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // An item that is not a WeedItemBase throws InvalidCastException here.
            var weedItem = (WeedItemBase)item;

            // Each new WeedItemType needs a case here, or the default branch throws. A template
            // property that was never set returns null.
            switch (weedItem.WeedItemSelection)
            {
                case WeedItemBase.WeedItemType.Weed:
                    return WeedTemplate;
                case WeedItemBase.WeedItemType.Button:
                    return ButtonTemplate;
                case WeedItemBase.WeedItemType.Title:
                    return TitleTemplate;
                case WeedItemBase.WeedItemType.NotRecognized:
                    return UnrecognizedInformationTemplate;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
