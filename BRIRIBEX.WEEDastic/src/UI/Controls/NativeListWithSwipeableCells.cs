/*
 * A View that carries a bindable collection of captured-image view models and three events:
 * select, delete and send. Callers report an action through the matching Notify method. That
 * method wraps the item in ItemTappedEventArgs with a null group and raises the event only when a
 * handler is attached.
 */
using System;
using System.Collections.ObjectModel;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using Xamarin.Forms;


namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class NativeListWithSwipeableCells : View
    {
        /// <summary>
        /// defaultValueCreator gives each instance its own empty collection, not one shared
        /// default. The binding is two-way by default.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
          BindableProperty.Create(
            propertyName: "Items",
            returnType: typeof(ObservableCollection<CapturedImageViewModel>),
            declaringType: typeof(NativeListWithSwipeableCells), defaultValueCreator: bindable => new ObservableCollection<CapturedImageViewModel>(),
            defaultBindingMode: BindingMode.TwoWay);

        public event EventHandler<ItemTappedEventArgs> ItemSelected;

        public event EventHandler<ItemTappedEventArgs> DeleteItem;

        public event EventHandler<ItemTappedEventArgs> SendItem;

        public ObservableCollection<CapturedImageViewModel> Items
        {
            set
            {
                SetValue(ItemsProperty, value);
            }
            get
            {
                return (ObservableCollection<CapturedImageViewModel>)GetValue(ItemsProperty);
            }
        }

        /// <summary>
        /// The item is passed as the event args' item. With no subscriber the call does nothing.
        /// </summary>
        public void NotifyItemSelected(object selectedItem)
        {
            if (ItemSelected == null) return;
            ItemSelected(this, new ItemTappedEventArgs(null, selectedItem));
        }

        public void NotifyItemDelete(object itemToDelete)
        {
            if (DeleteItem == null) return;
            DeleteItem(this, new ItemTappedEventArgs(null, itemToDelete));
        }

        public void NotifyItemSend(object itemToSend)
        {
            if (SendItem == null) return;
            SendItem(this, new ItemTappedEventArgs(null, itemToSend));
        }

    }
}
