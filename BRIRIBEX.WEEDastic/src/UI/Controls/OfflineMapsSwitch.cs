/*
 * A switch whose starting position is read from the settings manager, resolved through Mvx when it
 * is constructed. Its two-way IsSwitchOn property mirrors the toggle in both directions. A user
 * toggle writes IsSwitchOn, and a change to IsSwitchOn sets IsToggled only when the two differ, so
 * the updates do not bounce back and forth.
 */
using BRIRIBEX.WEEDastic.SettingsMgmt;
using MvvmCross.Platform;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class OfflineMapsSwitch : Switch
    {
        public OfflineMapsSwitch()
        {
            var settingsManager = Mvx.Resolve<ISettingsManager>();
            // This is set before the Toggled handler is attached, so IsSwitchOn keeps its default
            // of false until a toggle or a binding changes it.
            IsToggled = settingsManager.UseOfflineMaps;
            Toggled += (sender, args) => IsSwitchOn = args.Value;
        }
        public static readonly BindableProperty IsSwitchOnProperty =
            BindableProperty.Create("IsSwitchOn", typeof(bool), typeof(OfflineMapsSwitch), false, BindingMode.TwoWay, propertyChanged: IsSwitchOnPropertyChanged);

        static void IsSwitchOnPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as OfflineMapsSwitch;

            if (control == null)
            {
                return;
            }

            // Skipping an equal value stops the Toggled handler from writing IsSwitchOn again.
            if (control.IsToggled != (bool)newvalue)
            {
                control.IsToggled = (bool)newvalue;
            }
        }

        public bool IsSwitchOn
        {
            get { return (bool)GetValue(IsSwitchOnProperty); }
            set { SetValue(IsSwitchOnProperty, value); }
        }
    }
}
