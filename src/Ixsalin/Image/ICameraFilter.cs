using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraFilter
    {
        bool AllowCamera(IxsalinCameraType cameraType);
    }
}
