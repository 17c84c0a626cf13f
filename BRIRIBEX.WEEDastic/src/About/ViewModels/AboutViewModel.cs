/*
 * View model for a paged about screen. It builds a fixed set of two pages, a general about page
 * and a license page, and tracks the visible one through a bounded Position that raises change
 * notifications.
 */
using System;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MvvmCross.Platform.Platform;
using Void = BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void;

namespace BRIRIBEX.WEEDastic.About.ViewModels
{
    public class AboutViewModel : BaseViewModelWithPropertyChangedNotification<Void>
    {
        private int _position;
        public AboutViewModel(
            [NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] IDeviceService deviceService,
            [NotNull] UI.Navigation.INavigationControllerRegistry navigationControllerRegistry
        ) : base(jsonConverter, navigationControllerRegistry)
        {
            // Array order fixes the page indices: 0 is the about page and 1 the license page,
            // which receives the device service for its link command.
            Views = new[]
            {
                new AboutModel(),
                new LicenseModel(deviceService)
            };
        }

        public AboutModel[] Views { get; set; }

        public int Position
        {
            get { return _position; }
            set 
            {
                // Only an upper bound is enforced. With two views, setting 2 or more is ignored
                // and raises no notification.
                if (value >= Views.Length)
                {
                    return;
                }

                _position = value;
                OnPropertyChanged("Position");
            }
        }
    }
}
