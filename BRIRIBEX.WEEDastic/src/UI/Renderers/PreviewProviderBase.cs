/*
 * Abstract base for preview providers. It holds the renderer and a messenger, which is resolved
 * from the container unless passed in and may be null. Subclasses start and stop the preview and
 * create the native control.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.IoC;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.UI.Renderers
{
	public abstract class PreviewProviderBase<TNativeElement> : IPreviewProvider<TNativeElement>
		where TNativeElement : class
	{
		protected PreviewProviderBase() : this(IoCUtil.TryResolve<IMvxMessenger>())
		{
		}

		protected PreviewProviderBase(IMvxMessenger messenger)
		{
			Messenger = messenger;
		}

		public ICameraViewRenderer<TNativeElement> Renderer { get; set; }

		protected IMvxMessenger Messenger { get; private set; }

		public abstract Task StopPreviewAsync();
		public abstract Task StartPreviewAsync();
		public abstract TNativeElement InitializeNativeControl();
	}
}
