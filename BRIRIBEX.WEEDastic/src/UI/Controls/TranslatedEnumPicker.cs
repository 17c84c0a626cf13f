/*
 * A Picker that lists the translated names of an enum's values, leaving out any value whose
 * Browsable attribute reports false. Only the type of EnumSource matters. A change of type
 * rebuilds Items from GetBrowsableEnumValues, in that list's order. SelectedItem is two-way and
 * holds the enum value itself. Index and value map to each other through the same list, so its
 * order must match Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using MvvmCross.Platform;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class TranslatedEnumPicker : Picker
    {
        public static BindableProperty EnumSourceProperty = BindableProperty.Create("EnumSource", typeof(Enum),
            typeof(TranslatedEnumPicker), propertyChanged: OnEnumSourceChanged);

        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object),
           typeof(TranslatedEnumPicker), propertyChanged: OnSelectedItemChanged, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// This field is static, so every instance shares it, and each constructor overwrites it.
        /// All pickers translate with the manager supplied most recently.
        /// </summary>
        private static ILocalizationManager _localizationManager;

        /// <summary>
        /// The manager is resolved from the MvvmCross container.
        /// </summary>
        public TranslatedEnumPicker()
            : this(Mvx.Resolve<ILocalizationManager>())
        {
        }

        public TranslatedEnumPicker(ILocalizationManager localizationManager)
        {
            if (localizationManager == null)
            {
                throw new ArgumentNullException("localizationManager", "Localization manager must not be NULL.");
            }

            _localizationManager = localizationManager;

            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public Enum EnumSource
        {
            get
            {
                return (Enum)GetValue(EnumSourceProperty);
            }
            set
            {
                SetValue(EnumSourceProperty, value);
            }
        }

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        private static void OnEnumSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as TranslatedEnumPicker;
            if (picker == null)
                return;

            if (newvalue == null)
                return;

            // A new value of the same enum type does not rebuild the list, so selecting a value
            // through EnumSource has no effect.
            if (oldvalue != null && newvalue.GetType() == oldvalue.GetType())
                return;

            var enumValues = GetBrowsableEnumValues(newvalue.GetType());
            picker.Items.Clear();
            foreach (var value in enumValues)
            {
                // Items follows enumValues exactly, and the index-to-value mapping elsewhere
                // depends on that.
                picker.Items.Add(value.ToString().TranslateUsing(_localizationManager));
            }

            // A SelectedItem set before the items existed is selected now.
            var selectedIndex = enumValues.IndexOf(picker.SelectedItem);
            // IndexOf compares boxed enums with Equals, which matches only a value of the same
            // enum type.
            if (selectedIndex >= 0)
                picker.SelectedIndex = selectedIndex;
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as TranslatedEnumPicker;
            // This compares references. Two separately boxed but equal values are different
            // objects and pass through.
            if (newvalue == oldvalue)
                return;

            if (picker == null)
                return;

            // Null selects nothing.
            if (newvalue == null)
            {
                // Setting the index to -1 calls OnSelectedIndexChanged, which returns early, so
                // SelectedItem stays null.
                picker.SelectedIndex = -1;
                return;
            }

            // The index is computed from the value's own type, not from EnumSource's. Example:
            // with browsable values [Low, High], selecting High gives index 1.
            var newIndex = GetBrowsableEnumValues(newvalue.GetType()).IndexOf(newvalue);
            // If EnumSource has not filled Items yet (Count 0), the index is ignored.
            // OnEnumSourceChanged selects it later.
            if (newIndex < 0 || newIndex > picker.Items.Count - 1)
                return;

            picker.SelectedIndex = newIndex;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            var picker = sender as TranslatedEnumPicker;

            // A cleared selection (-1) is never written back as null.
            if (picker == null || SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                return;
            }

            // This needs EnumSource to be set, because its type is read here.
            var enumValues = GetBrowsableEnumValues(this.EnumSource.GetType());
            picker.SelectedItem = enumValues[SelectedIndex];
        }

        /// <summary>
        /// Retrieve all enum values which attribute "browsable" is true (or not used).
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        private static List<object> GetBrowsableEnumValues(Type enumType)
        {
            // Values come in the order Enum.GetValues returns them, filtered in place. Items uses
            // the same order.
            return Enum.GetValues(enumType)
                .Cast<object>()
                .Where(e =>
                {
                    // A value whose name has no matching public field is dropped.
                    var fi = e.GetType().GetField(e.ToString());
                    if (fi == null)
                    {
                        return false;
                    }

                    // A value without the attribute is kept. Only an attribute with IsBrowsable
                    // false hides a value.
                    var browsable = fi.GetCustomAttribute(typeof(Browsable)) as Browsable;
                    if (browsable != null && !browsable.IsBrowsable)
                    {
                        return false;
                    }

                    return true;
                }).ToList();
        }
    }
}
