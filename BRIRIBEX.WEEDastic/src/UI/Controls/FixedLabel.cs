/*
 * On Windows, reports the base measured size as the request with a zero minimum size; other
 * platforms get the base measurement unchanged.
 */
using System;
using Xamarin.Forms;


namespace BRIRIBEX.WEEDastic.UI.Controls
{
	public class FixedLabel : Label
	{
		[Obsolete]
		protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
		{
			if (Device.OS == TargetPlatform.Windows)
			{
				var baseSizeRequest = base.OnSizeRequest(widthConstraint, heightConstraint);
				return new SizeRequest(new Size(baseSizeRequest.Request.Width, baseSizeRequest.Request.Height),
					Size.Zero);
			}
			return base.OnSizeRequest(widthConstraint, heightConstraint);
		}
	}
}
