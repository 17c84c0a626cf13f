/*
 * Extends Button with bindable properties for a normal, a disabled and a pressed image, their tint
 * colors, image size and aspect. Unlike ImageButton, it has no border width or orientation
 * property, and it stores the values without reading any of them itself.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
	public class ImageStateButton : Button
	{
		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageStateButton), null);

		public static readonly BindableProperty DisabledSourceProperty =
			BindableProperty.Create(nameof(DisabledSource), typeof(ImageSource), typeof(ImageStateButton), null);

		/// <summary>
		/// Null by default, as are Source and DisabledSource; nothing here falls back from one
		/// image to another when one is unset.
		/// </summary>
		public static readonly BindableProperty PressedSourceProperty =
			BindableProperty.Create(nameof(PressedSource), typeof(ImageSource), typeof(ImageStateButton), null);

		public static readonly BindableProperty ImageHeightRequestProperty =
			BindableProperty.Create(nameof(ImageHeightRequest), typeof(double), typeof(ImageStateButton), 0.0);

		public static readonly BindableProperty ImageWidthRequestProperty =
			BindableProperty.Create(nameof(ImageWidthRequest), typeof(double), typeof(ImageStateButton), 0.0);

		/// <summary>
		/// Registered with a default Color, which the constructor replaces with Transparent on
		/// every instance.
		/// </summary>
		public static readonly BindableProperty ImageTintColorProperty =
			BindableProperty.Create(nameof(ImageTintColor), typeof(Color), typeof(ImageStateButton), new Color());

		public static readonly BindableProperty DisabledImageTintColorProperty =
			BindableProperty.Create(nameof(DisabledImageTintColor), typeof(Color), typeof(ImageStateButton), new Color());

		/// <summary>
		/// Aspect defaults to AspectFit.
		/// </summary>
		public static readonly BindableProperty AspectProperty =
			BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(ImageStateButton), Aspect.AspectFit);

		public ImageStateButton()
		{
			// These local values take precedence over any style setter for the two tint colors.
			DisabledImageTintColor = Color.Transparent;
			ImageTintColor = Color.Transparent;
		}

		/// <summary>
		/// Declared new, so it is reached only through an ImageStateButton reference, not through a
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

		public ImageSource PressedSource
		{
			get { return (ImageSource) GetValue(PressedSourceProperty); }
			set { SetValue(PressedSourceProperty, value); }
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

		public Aspect Aspect

		{
			get { return (Aspect) GetValue(AspectProperty); }
			set { SetValue(AspectProperty, value); }
		}
	}
}
