namespace Ixsalin.Image
{
    public interface IRealCameraControl : ICameraControlBase<IRealCamera>
    {
    }
}
