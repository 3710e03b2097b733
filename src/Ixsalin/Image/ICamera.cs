/*
 * Camera identity interface plus two extension helpers. One gives the total pixel count (X times
 * Y, e.g. 1920 × 1080 = 2,073,600). The other packs exposure time and binning into ExposureParams.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICamera
    {
        string SerialNumber { get; }
        ICameraDetails Details { get; }
    }

    public static class ICameraExtender
    {
        public static int NmrPixel(this ICamera camera)
        {
            return camera.Details.NmrPixelsX * camera.Details.NmrPixelsY;
        }
    }

    public static class IControlableCameraExtender
    {
        public static void TakeImage(this IControlableCamera camera, TimeSpan exposureTime, int binning)
        {
            camera.TakeImage(new ExposureParams(exposureTime, binning));
        }
    }
}
