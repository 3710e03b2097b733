using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IManagableCamera : IControlableCamera, IShutdown
    {
        void Reconnect();
        void SetColourMode(CameraColourMode mode);
    }
}
