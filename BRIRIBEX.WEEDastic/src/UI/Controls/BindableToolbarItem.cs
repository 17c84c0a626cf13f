/*
 * Hides a toolbar item by clearing its text when IsVisible becomes false and restoring the saved
 * text when it becomes true. Changes made before the item has a parent are ignored, and the text
 * is saved only once, at the first handled change.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls {
	public class BindableToolbarItem : ToolbarItem {
		string originalText;

		public BindableToolbarItem()
		{
			originalText = null;
		}

		public bool IsVisible
		{
			// Registered as object with a null default, so an unset value reads as true.
			get { return (bool?)GetValue(IsVisibleProperty) ?? true; }
			set { SetValue(IsVisibleProperty, value); }
		}

		private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var view = bindable as BindableToolbarItem;
			if (view.Parent == null)
				return;

			if (view.originalText == null)
			{
				view.originalText = view.Text ?? ""; 
			}

			if (!(bool)newvalue)
			{
				view.Text = "";
			}

			if ((bool)newvalue)
			{
				view.Text = view.originalText;
			}
		}
		
		public static BindableProperty IsVisibleProperty =
			BindableProperty.Create(nameof(IsVisible), typeof(object), typeof(BindableToolbarItem), null
				, BindingMode.TwoWay, null, OnIsVisibleChanged);
	}
}
