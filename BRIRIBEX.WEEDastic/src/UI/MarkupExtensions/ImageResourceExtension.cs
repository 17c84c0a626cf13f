/*
 * XAML markup extension that loads an image embedded as a resource, named by Source, from an
 * assembly.
 */
using System;
using System.Reflection;
using BRIRIBEX.WEEDastic.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRIRIBEX.WEEDastic.UI.MarkupExtensions
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        private readonly Assembly _sourceAssembly;
        public ImageResourceExtension(): this(null)
        { }
        public ImageResourceExtension(Assembly sourceAssembly)
        {
            // With no assembly given, the one defining this extension is searched.
            _sourceAssembly = sourceAssembly ?? GetType().GetTypeInfo().Assembly;
        }
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
		{
			// A missing Source yields no image instead of an error.
			if (Source == null)
				return null;
			return ImageSource.FromResource(Source, _sourceAssembly);
        }
    }
}
