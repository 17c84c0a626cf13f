using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Map.UI.Views
{
    /// <summary>
    /// Picks the template of a map list row by its ViewType: continent and country headers, or a
    /// downloadable map.
    /// </summary>
    public class MapNodeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContinentTemplate { get; set; }

        public DataTemplate CountryInfoTemplate { get; set; }

        public DataTemplate MapTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            switch (((MapNode)item).ViewType)
            {
                case MapViewType.Continent:
                    return ContinentTemplate;
                case MapViewType.CountryInfo:
                    return CountryInfoTemplate;
                default:
                    return MapTemplate;
            }
        }
    }
}
