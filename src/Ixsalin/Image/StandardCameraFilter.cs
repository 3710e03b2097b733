/*
 * Allows only the camera types passed to the constructor. AllowCamera is a linear Contains over
 * that array, so a filter built with no types rejects every camera.
 */
namespace Ixsalin.Image
{
    using System.Linq;
    using Ixsalin.Core;
    public class StandardCameraFilter : ICameraFilter
    {
        private IxsalinCameraType[] allowedCameras;
        public StandardCameraFilter(params IxsalinCameraType[] allowedCameras)
        {
            this.allowedCameras = allowedCameras;
        }

        public bool AllowCamera(IxsalinCameraType cameraType)
        {
            return this.allowedCameras.Contains(cameraType);
        }
    }
}
