/*
 * A toolbar item swaps its Icon between the IconOn and IconOff names by a boolean state, and
 * copies ElementName into Name. Only IsOn changes trigger the swap, so IconOn and IconOff need
 * their values before IsOn is set; setting them afterwards leaves Icon as it was.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class ToolbarIconItem : ToolbarItem
    {
        /// <summary>
        /// IsOn is stored as bool? with a null default, so the first assignment of false still
        /// counts as a change and sets Icon to IconOff.
        /// </summary>
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create("IsOn", typeof (bool?), typeof (ToolbarIconItem), null, BindingMode.OneWay, propertyChanged: OnIsOnChanged);
        public static readonly BindableProperty ElementNameProperty = BindableProperty.Create("ElementName", typeof (string), typeof (ToolbarIconItem), null, BindingMode.OneWay, propertyChanged: OnElementNameChanged);
        public static readonly BindableProperty IconOnProperty = BindableProperty.Create("IconOn", typeof(string), typeof(ToolbarIconItem), string.Empty, BindingMode.OneWay, propertyChanged: OnIconOnChanged);
        public static readonly BindableProperty IconOffProperty = BindableProperty.Create("IconOff", typeof(string), typeof(ToolbarIconItem), string.Empty, BindingMode.OneWay, propertyChanged: OnIconOffChanged);

        public string IconOff
        {
            get
            {
                return (string)GetValue(IconOffProperty);
            }
            set
            {
                SetValue(IconOffProperty, value);
            }
        }

        public string IconOn
        {
            get
            {
                return (string)GetValue(IconOnProperty);
            }
            set
            {
                SetValue(IconOnProperty, value);
            }
        }

        public bool IsOn
        {
            get
            {
                // An IsOn that was never set reads as false.
                return (bool?)GetValue(IsOnProperty) ?? false;
            }
            set
            {
                SetValue(IsOnProperty, value);
            }
        }

        public string ElementName
        {
            get
            {
                return (string) GetValue(ElementNameProperty);
            }
            set
            {
                SetValue(ElementNameProperty, value);
            }
        }

        public ToolbarIconItem()
        {
            // On iOS the item starts with Icon set to "Empty" until IsOn is first assigned.
            if (Device.OS == TargetPlatform.iOS)
            {
                Icon = "Empty";
            }
        }

        static void OnIsOnChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarIconItem;            
            if (button != null)
            {
                // Icon is taken from whatever IconOn or IconOff holds at the moment IsOn changes.
                button.Icon = ((bool)newvalue) ? button.IconOn : button.IconOff;
            }
            // Name follows ElementName only here, so an ElementName change alone does not reach
            // Name until IsOn changes again.
            button.Name = button.ElementName;
        }

        static void OnIconOnChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarIconItem;
            if (button != null)
            {
                button.IconOn = (string)newvalue;
            }
        }

        static void OnIconOffChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarIconItem;
            if (button != null)
            { 
                button.IconOff = (string)newvalue;
            }
        }

        static void OnElementNameChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = bindable as ToolbarIconItem;
            if (button != null)
            { 
                button.ElementName = (string)newvalue;
            }
        }

    }
}
