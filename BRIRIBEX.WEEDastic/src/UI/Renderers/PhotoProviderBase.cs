/*
 * Abstract base for camera photo providers: on construction it registers itself with a camera
 * registry, taken from the container unless one is passed in, and skips registration if none is
 * available. Subclasses implement capture and flash, and report results through the protected On…
 * methods. Stop halts the renderer's preview once.
 */
using System;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.IoC;
using BRIRIBEX.WEEDastic.ImageAcquisition;

namespace BRIRIBEX.WEEDastic.UI.Renderers
{
	public abstract class PhotoProviderBase<TNativeElement>
		: IPhotoProvider<TNativeElement>, ICamera
		where TNativeElement : class
	{
		/// <summary>
		/// TryResolve may yield null, in which case the chained constructor skips registration.
		/// </summary>
		protected PhotoProviderBase() : this(IoCUtil.TryResolve<ICameraRegistry>())
		{
		}

		protected PhotoProviderBase(ICameraRegistry cameraRegistry)
		{
			if (cameraRegistry != null) { cameraRegistry.RegisterCamera(this); }
		}

		public ICameraViewRenderer<TNativeElement> Renderer { get; set; }

		public Action CapturingAction { get; set; }

		public event EventHandler<HiResImage> ImageCaptured;
		public event EventHandler FocusFailed;
		public event EventHandler HardwareCapturingDone;

		protected virtual void OnImageCaptured(HiResImage e)
		{
			// Copying the handler to a local first means a subscriber removed between the null
			// check and the call cannot cause a NullReferenceException.
			var ev = ImageCaptured;
			if (ev != null) { ev(this, e); }
		}

		public abstract void CaptureImage();

		protected virtual void OnFocusFailed()
		{
			var ev = FocusFailed;
			if (ev != null) { ev(this, EventArgs.Empty); }
		}

		public abstract bool IsFlashEnabled { get; set; } //pr. interface implementation!

		protected virtual void OnHardwareCapturingDone()
		{
			var ev = HardwareCapturingDone;
			if (ev != null) { ev(this, EventArgs.Empty); }
		}

		//we have to provide this 'Stop' to terminate rendering - especially when navigating away from this page.
		public void Stop()
		{
			// Stop runs only once: a second call returns here, so StopPreview is not called again,
			// and nothing in this class resets the flag.
			if (IsStopped) { return; }
			if (Renderer != null)
			{
				Renderer.StopPreview();
			}
			IsStopped = true;
		}

		protected bool IsStopped { get; set; }
	}
}
