namespace Ixsalin.Image
{
    /// <summary>
    /// An imager together with the managers that choose and connect its devices.
    /// </summary>
    public interface IImagerManager : IImager
    {
        IDeviceConnection Connection { get; }

        IDeviceManagerCamera CameraManager { get; }

        IFilterWheelManager FilterWheelManager { get; }

        IFocuserManager FocuserManager { get; }

        IGuiderControlManager GuiderManager { get; }
    }
}
