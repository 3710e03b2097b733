/*
 * A camera filter that allows every camera type and ignores its argument.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class CameraFilterAcceptAll : ICameraFilter
    {        
        public bool AllowCamera(IxsalinCameraType cameraType)
        {
            return true;
        }
    }
}
