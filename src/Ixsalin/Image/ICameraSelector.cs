using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSelector
    {
        ISmartHandler<ICameraDetails2> ActiveCameraDetails { get; }
        IArray<ICameraDetails2> AvailableCameras { get; }
        IDemoCam2 DemoCam { get; }

        void SetCamera(ICameraDetails2 camera);
    }
}
