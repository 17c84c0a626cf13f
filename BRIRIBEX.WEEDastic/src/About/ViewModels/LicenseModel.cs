/*
 * License page item that marks itself as LicenseView and exposes a command opening the string it
 * receives as a URI through the device service.
 */
using System.Windows.Input;
using BRIRIBEX.WEEDastic.Properties;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.Environment;
using System;

namespace BRIRIBEX.WEEDastic.About.ViewModels
{
    public class LicenseModel: AboutModel
    {
        public LicenseModel([NotNull] IDeviceService deviceService)
            :base()
        {
            ViewType = AboutViewType.LicenseView;
            // The argument must be an absolute URI string, or new Uri throws.
            WebLinkCommand = new Command<string>(x=>deviceService.OpenUri(new Uri(x)));
        }

        public ICommand WebLinkCommand { get; set; }
    }
}
