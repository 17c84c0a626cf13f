/*
 * A Picker whose entries are the ToString texts of a bound collection, kept in step with a
 * SelectedItem property and a command run on focus loss. Setting ItemsSource clears Items and
 * refills them. Setting SelectedItem finds the entry with the same text and selects it. When the
 * user changes the selection, SelectedIndexChanged writes that entry's text back into
 * SelectedItem. So SelectedItem ends up holding a string from Items, not the object from
 * ItemsSource.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class BindablePicker : Picker
    {
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource",
            typeof(IEnumerable), typeof(BindablePicker), null, BindingMode.OneWay, null, OnItemsSourceChanged);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem",
            typeof(Object), typeof(BindablePicker), null, BindingMode.OneWay, null, OnSelectedItemChanged);

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static BindableProperty LostFocusCommandProperty = BindableProperty.Create("LostFocusCommand",
            typeof(ICommand), typeof(BindablePicker), null, BindingMode.OneWay, null, OnLostFocusCommandChanged);

        public ICommand LostFocusCommand
        {
            get { return (ICommand)GetValue(LostFocusCommandProperty); }
            set { SetValue(LostFocusCommandProperty, value); }
        }

        public BindablePicker()
        {
            // Both handlers are attached once here and are never removed.
            Unfocused += OnUnfocused;
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        private static void OnLostFocusCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = bindable as BindablePicker;
            if (picker == null)
            {
                return;
            }

            picker.LostFocusCommand = newValue as ICommand;
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = bindable as BindablePicker;
            if (picker == null)
            {
                return;
            }

            // Items are cleared before the type check, so a null or non-enumerable source leaves
            // the picker empty.
            picker.Items.Clear();

            if (newValue is IEnumerable)
            {
                foreach (var item in newValue as IEnumerable)
                {
                    // Items keeps only the display text, so every later lookup compares by text.
                    // Two source items with the same text cannot be told apart.
                    picker.Items.Add(item.ToString());
                }
            }
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = bindable as BindablePicker;
            if (newValue != null && picker != null)
            {
                // IndexOf returns the first entry with equal text, or -1, which clears the
                // selection. A null value is ignored, so setting SelectedItem to null keeps the
                // current selection.
                picker.SelectedIndex = picker.Items.IndexOf(newValue.ToString());
            }
        }

        private void OnUnfocused(object sender, FocusEventArgs focusEventArgs)
        {
            if (LostFocusCommand == null)
            {
                // Nothing to do.
                return;
            }

            // The command always gets a null parameter.
            LostFocusCommand.Execute(null);
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // An index of -1 (nothing selected) or one past the end maps to null.
            if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                SelectedItem = null;
            }
            else
            {
                // Assigning here calls OnSelectedItemChanged again, which looks up the same text
                // and sets the same index.
                SelectedItem = Items[SelectedIndex];
            }
        }
    }
}
