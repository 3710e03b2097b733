/*
 * Reports whether a connect can be attempted: true only when both the selected camera and the
 * selected filter wheel device are present.
 */
namespace Ixsalin.Image
{
    public static class IImagerManagerExtender
    {
        public static bool ReadyToConnect(this IImagerManager manager)
        {
            if (!manager.CameraManager.SelectedDevice.Value.IsPresent)
            {
                return false;
            }

            if (!manager.FilterWheelManager.DeviceManager.SelectedDevice.Value.IsPresent)
            {
                return false;
            }

            return true;
        }
    }
}
