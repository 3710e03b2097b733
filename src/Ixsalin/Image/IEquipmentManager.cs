namespace Ixsalin.Image
{
    /// <summary>
    /// The main and guide imagers, connected together.
    /// </summary>
    public interface IEquipmentManager
    {
        IDeviceConnection Connection { get; }

        IImagerManager MainCameraManager { get; }

        IImagerManager GuideCameraManager { get; }

        IImager MainImager { get; }

        IImager GuideImager { get; }

        IEquipmentManagerSettings Settings { get; }
    }
}
