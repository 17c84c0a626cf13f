/*
 * Plain data holder for one license entry: name, URL and link command.
 */
using System.Windows.Input;

namespace BRIRIBEX.WEEDastic.About.ViewModels
{
    public class LicenseItemModel
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public ICommand WebLinkCommand { get; set; }
    }
}
