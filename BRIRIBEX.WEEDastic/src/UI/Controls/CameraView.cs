/*
 * A view that holds which camera device to use (rear by default) and forwards a stop request to
 * whatever subscribed to StopCameraHandler; it captures nothing itself.
 */
using System;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.DataBinding;
using BRIRIBEX.WEEDastic.Environment;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
	public class CameraView : View
	{
		public event EventHandler StopCameraHandler;

		public static readonly BindableProperty CameraProperty = BindableProperty.Create("Camera",
	   typeof(CameraDevice), typeof(CameraView), CameraDevice.Rear, BindingMode.OneWay);

		public CameraView ()
		{
		}

		public CameraDevice Camera
		{
			get { return this.GetValue<CameraDevice>(CameraProperty); }
			set { SetValue(CameraProperty, value); }
		}

		public void StopCamera()
		{
			// With no subscriber, StopCamera does nothing.
			if (this.StopCameraHandler != null)
			{
				this.StopCameraHandler(this, EventArgs.Empty);
			}
		}
	}
}
