namespace Ixsalin.Image
{
    public interface ICameraControl : ICameraControlBase<IControlableCamera>
    {
    }
}
