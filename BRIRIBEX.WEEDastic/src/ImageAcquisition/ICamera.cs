/*
 * Contract for a camera that captures on request and reports through events: the high-resolution
 * image, a focus failure, and completion of hardware capture.
 */
using System;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.ImageAcquisition
{
    public interface ICamera
    {
        event EventHandler<HiResImage> ImageCaptured;
        event EventHandler FocusFailed;
        event EventHandler HardwareCapturingDone;

        void CaptureImage();
        void Stop();
        bool IsFlashEnabled { get; set; }
    }
}
