/*
 * A stable IDeviceConnection whose four members are holders that can be repointed at another
 * connection's members. Consumers keep the holder's handlers while Set swaps what they forward.
 * Clear passes null, which detaches all four holders together.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DeviceConnectionHolder : IDeviceConnection
    {
        private SmartToggleHolder connectionToggle;
        private SmartHandlerHolder<DeviceConnectionStatus> status;
        private SmartHandlerHolder<bool> isConnected;
        private SmartHandlerHolder<string> errorMessage;

        public DeviceConnectionHolder()
        {
            // Defaults shown while nothing is set: a No Connection toggle, NotConnected status and
            // a Not Connected message. isConnected gets no explicit starting value.
            connectionToggle = new SmartToggleHolder("No Connection");
            status = new SmartHandlerHolder<DeviceConnectionStatus>(DeviceConnectionStatus.NotConnected);
            isConnected = new SmartHandlerHolder<bool>();
            errorMessage = new SmartHandlerHolder<string>("Not Connected");
        }
        public void Clear()
        {
            Set(null);
        }
        public void Set(IDeviceConnection connection)
        {
            // Null detaches every holder, so none keeps forwarding the previous connection.
            if(connection == null)
            {
                connectionToggle.Set(null);
                status.SetHandler(null);
                isConnected.SetHandler(null);
                errorMessage.SetHandler(null);
            }
            else
            {
                // All four members are taken from the same connection in one call.
                connectionToggle.Set(connection.ConnectToggle);
                status.SetHandler(connection.Status);
                isConnected.SetHandler(connection.IsConnected);
                errorMessage.SetHandler(connection.ErrorMessage);
            }
        }

        public ISmartToggle ConnectToggle
        {
            get { return connectionToggle; }
        }
        public ISmartHandler<DeviceConnectionStatus> Status
        {
            get { return status; }
        }
        public ISmartHandler<bool> IsConnected
        {
            get { return isConnected; }
        }
        public ISmartHandler<string> ErrorMessage
        {
            get { return errorMessage; }
        }
    }
}
