/*
 * Camera that exposes a capturing action and accepts a renderer through a write-only property.
 */
using BRIRIBEX.WEEDastic.ImageAcquisition;
using System;

namespace BRIRIBEX.WEEDastic.UI.Renderers
{
    public interface IPhotoProvider<in TNativeElement> : ICamera where TNativeElement : class
    {
        Action CapturingAction { get; }
        ICameraViewRenderer<TNativeElement> Renderer { set; }
    }
}
