/*
 * Base for camera renderers that show a camera preview inside a Forms CameraView and hand frames
 * to a weed detector. The constructor creates the photo provider and, when its type differs, a
 * separate preview provider, giving each a back-reference to this renderer; equal type arguments
 * make one object serve both roles. On attach, the preview starts, the provider's native view
 * becomes the control, and the element's stop request is wired to the photo provider. Dispose
 * clears the control, stops both providers and drops their back-references.
 */
using System;
using Xamarin.Forms.Platform.Android;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.ImageAcquisition.Shared;
using BRIRIBEX.WEEDastic.ImageAcquisition;
using BRIRIBEX.WEEDastic.UI.Controls;
using BRIRIBEX.WEEDastic.UI.Renderers.Emgu;
using Emgu.CV;
using Emgu.CV.Structure;
using Xamarin.Forms;
using Android.Support.V7.Widget;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using BRIRIBEX.WEEDastic.Entities;
using RecyclerViewAnimators.Animators;
using static Android.Support.V7.Widget.RecyclerView;

namespace BRIRIBEX.WEEDastic.UI.Renderers.EmguCV
{
    /// <summary>
    /// The base camera view renderer which uses emgu. It is generic over the CameraDevice based image providers
    /// as well as the native element.
    /// </summary>
    /// <typeparam name="TPhotoProvider">The photo provider type.</typeparam>
    /// <typeparam name="TPreviewProvider">The preview provider type.</typeparam>
    /// <typeparam name="TNativeElement">The native element type.</typeparam>
    public abstract class EmguCameraViewRendererWithWeedDetectorBase<TPhotoProvider, TPreviewProvider, TNativeElement>
        : ViewRenderer<Controls.CameraView, TNativeElement>,
          IEmguCameraViewRenderer<TNativeElement, Image<Bgr, byte>, Mat>
        where TPhotoProvider : class, IPhotoProvider<TNativeElement>, new()
        where TPreviewProvider : class, IPreviewProvider<TNativeElement>, new()
        where TNativeElement : Android.Views.View
    {
        #region Private fields

        /// <summary>
        /// Receives every frame passed to ProcessFrame. The parameterless constructor supplies a
        /// new WeedDetector.
        /// </summary>
        private readonly IWeedDetector _weedDetector;
        /// <summary>
        /// Set at the end of Dispose. After that, further Dispose calls and OnElementChanged return
        /// at once.
        /// </summary>
        private bool _isDisposed = false;

        #endregion

        #region Internal fields

        internal TPhotoProvider PhotoProvider { get; private set; }

        internal TPreviewProvider PreviewProvider { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the
		/// <see cref="EmguCameraViewRendererWithWeedDetectorBase{TPhotoProvider, TPreviewProvider, TNativeElement}"/> class.
		/// </summary>
        protected EmguCameraViewRendererWithWeedDetectorBase()
            : this(new WeedDetector())
        { }

        /// <summary>
        /// A null detector throws before any provider is created.
        /// </summary>
        protected EmguCameraViewRendererWithWeedDetectorBase(IWeedDetector weedDetector)
        {
            Trace.TraceInformation("Creating camera view renderer base...");

            if (weedDetector == null)
            {
                throw new ArgumentNullException("weedDetector", "Weed detector must not be NULL.");
            }

            // The new() constraint lets the providers be built here. Renderer links each one back
            // to this instance and is reset to null in Dispose.
            TPhotoProvider photoProvider = new TPhotoProvider
            {
                Renderer = this
            };

            this.PhotoProvider = photoProvider;

            TPreviewProvider previewProvider;
            // With equal types, the cast below returns the photo provider itself, so stopping or
            // detaching one also affects the other.
            if (typeof(TPhotoProvider) != typeof(TPreviewProvider))
            {
                previewProvider = new TPreviewProvider
                {
                    Renderer = this
                };
            }
            else
            {
                // We can use the photo provider for the preview operation.
                previewProvider = this.PhotoProvider as TPreviewProvider;
            }

            this.PreviewProvider = previewProvider;

            this._weedDetector = weedDetector;

            Trace.TraceInformation("OK. Camera view renderer base created.");
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            Trace.TraceInformation("Disposing camera view renderer base with hash code " + this.GetHashCode() + "...");

            // The control is cleared before the providers stop, and a failure there is only
            // traced, so the rest of teardown still runs.
            this.ClearNativeElement();

            if (this.PreviewProvider != null)
            {
                // When both providers are one object, it receives StopPreviewAsync here and Stop
                // below.
                this.StopPreview();

                this.PreviewProvider.Renderer = null;
            }

            if (this.PhotoProvider != null)
            {
                this.PhotoProvider.Stop();

                this.PhotoProvider.Renderer = null;
            }

            this._isDisposed = true;

            base.Dispose(disposing);

            Trace.TraceInformation("OK. Camera view renderer base disposed.");
        }

        public abstract void CapturePhoto();

        /// <summary>
        /// Clearing the control can throw. The exception is traced as a warning and not passed on.
        /// </summary>
        public virtual void ClearNativeElement()
        {
            try
            {
                this.SetNativeControl(null);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Could not clear native element. Reason: " + ex);
            }
        }

        /// <summary>
        /// async void, so exceptions from StartPreviewAsync or later steps never reach the caller.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Controls.CameraView> e)
        {
            base.OnElementChanged(e);

            if (this._isDisposed)
            {
                return;
            }

            // A control already in place means setup has run, so a later element change starts
            // nothing.
            if (base.Control != null)
            {
                return;
            }

            if (this.PreviewProvider == null)
            {
                throw new InvalidOperationException("Cannot set native control if preview provider is NULL.");
            }

            Trace.TraceInformation("Setting native control and starting preview with hash code " + this.GetHashCode()
                                   + "...");

            await this.PreviewProvider.StartPreviewAsync();

            this.SetNativeControl(this.PreviewProvider.InitializeNativeControl());
            // The element's stop request calls the photo provider's Stop, not StopPreview.
            e.NewElement.StopCameraHandler += (sender, args) => this.PhotoProvider.Stop();

            Trace.TraceInformation("OK. Native control set and preview started.");
        }

        /// <summary>
        /// Passes the frame, crop flag and result out-parameter straight to the detector;
        /// subclasses may override this.
        /// </summary>
        public virtual Mat ProcessFrame(Image<Bgr, byte> cvImgFrame, out int iResValue, bool cropImage)
        {
            return this._weedDetector.ProcessFrame(cvImgFrame, out iResValue, cropImage);
        }

        /// <summary>
        /// Stops the preview.
        /// </summary>
        public virtual void StopPreview()
        {
            if (this.PreviewProvider == null)
            {
                throw new InvalidOperationException("Cannot stop previewing if preview provider is NULL.");
            }

            this.PreviewProvider.StopPreviewAsync();
        }

        /// <summary>
        /// Starts the preview.
        /// </summary>
        public void StartPreview()
        {
            if (this.PreviewProvider == null)
            {
                throw new InvalidOperationException("Cannot start previewing if preview provider is NULL.");
            }

            // The start is posted to the main thread and not waited for, so this returns before
            // the preview runs. An exception there surfaces in the posted action, not to the
            // caller.
            Device.BeginInvokeOnMainThread(async () => { await this.PreviewProvider.StartPreviewAsync(); });
        }

        /// <summary>
        /// Gets a value determining if the renderer is ready to capture images.
        /// </summary>
        /// <value><c>true</c> if this instance is ready to capture; otherwise, <c>false</c>.</value>
        public bool IsReadyToCapture => this.PhotoProvider != null && this.PhotoProvider.CapturingAction != null;

        #endregion

        #region Explicit interface implementation of ICameraViewRenderer<TNativeElement>, less safe version

        /// <summary>
        /// Exposes the base renderer's Control through the interface. It is null until
        /// OnElementChanged has set the native control.
        /// </summary>
        TNativeElement ICameraViewRenderer<TNativeElement>.Control => base.Control;

        #endregion
    }
}
