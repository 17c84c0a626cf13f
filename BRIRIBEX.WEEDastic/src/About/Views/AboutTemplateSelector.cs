/*
 * Picks the data template for each about page from its ViewType, returning whichever about or
 * license template was set on the selector.
 */
using System;
using BRIRIBEX.WEEDastic.About.ViewModels;
using Xamarin.Forms;


namespace BRIRIBEX.WEEDastic.About.Views
{
    public class AboutTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AboutTemplate { get; set; }

        public DataTemplate LicenseTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items must be AboutModel instances, or the cast fails. A ViewType outside the two
            // cases throws.
            switch (((AboutModel)item).ViewType)
            {
                case AboutViewType.AboutView:
                    return AboutTemplate;
                case AboutViewType.LicenseView:
                    return LicenseTemplate;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
