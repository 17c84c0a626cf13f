/*
 * Extends Button with bindable properties for an image, a disabled image, their tint colors, image
 * size and aspect, image placement relative to the text, and a border width. The class only stores
 * these values and reads none of them itself.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
	public class ImageButton : Button
	{
		public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ImageButton), 0.0);

		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton), null);

		public static readonly BindableProperty DisabledSourceProperty =
			BindableProperty.Create(nameof(DisabledSource), typeof(ImageSource), typeof(ImageButton), null);

		/// <summary>
		/// Placement defaults to ImageToLeft when not set.
		/// </summary>
		public static readonly BindableProperty OrientationProperty =
			BindableProperty.Create(nameof(Orientation), typeof(ImageOrientation), typeof(ImageButton),
				ImageOrientation.ImageToLeft);

		public static readonly BindableProperty ImageHeightRequestProperty =
			BindableProperty.Create(nameof(ImageHeightRequest), typeof(double), typeof(ImageButton), 0.0);

		public static readonly BindableProperty ImageWidthRequestProperty =
			BindableProperty.Create(nameof(ImageWidthRequest), typeof(double), typeof(ImageButton), 0.0);

		/// <summary>
		/// Registered with a default Color, but the constructor overwrites both tint colors with
		/// Transparent on every instance, so an unset tint reads as Transparent.
		/// </summary>
		public static readonly BindableProperty ImageTintColorProperty =
			BindableProperty.Create(nameof(ImageTintColor), typeof(Color), typeof(ImageButton), new Color());

		public static readonly BindableProperty DisabledImageTintColorProperty =
			BindableProperty.Create(nameof(DisabledImageTintColor), typeof(Color), typeof(ImageButton), new Color());

		public static readonly BindableProperty AspectProperty =
			BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(ImageButton), Aspect.AspectFit);

		public ImageButton()
		{
			// These are local values, and a local value takes precedence over a style, so a style
			// setter for either tint has no effect.
			DisabledImageTintColor = Color.Transparent;
			ImageTintColor = Color.Transparent;
		}


		public double BorderWidth
		{
			get { return (double) GetValue(BorderWidthProperty); }
			set { SetValue(BorderWidthProperty, value); }
		}

		/// <summary>
		/// Declared new, so it is reached only through an ImageButton reference, not through a
		/// Button one.
		/// </summary>
		public new ImageSource Source
		{
			get { return (ImageSource) GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public ImageSource DisabledSource
		{
			get { return (ImageSource) GetValue(DisabledSourceProperty); }
			set { SetValue(DisabledSourceProperty, value); }
		}

		public ImageOrientation Orientation
		{
			get { return (ImageOrientation) GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		public double ImageHeightRequest
		{
			get { return (double) GetValue(ImageHeightRequestProperty); }
			set { SetValue(ImageHeightRequestProperty, value); }
		}

		public double ImageWidthRequest
		{
			get { return (double) GetValue(ImageWidthRequestProperty); }
			set { SetValue(ImageWidthRequestProperty, value); }
		}

		public Color ImageTintColor
		{
			get { return (Color) GetValue(ImageTintColorProperty); }
			set { SetValue(ImageTintColorProperty, value); }
		}

		public Color DisabledImageTintColor
		{
			get { return (Color) GetValue(DisabledImageTintColorProperty); }
			set { SetValue(DisabledImageTintColorProperty, value); }
		}

		public new Aspect Aspect
		{
			get { return (Aspect) GetValue(AspectProperty); }
			set { SetValue(AspectProperty, value); }
		}
	}
}
