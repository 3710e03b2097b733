/*
 * Fixed placeholder connection: status stays NotConnected, IsConnected is the shared always-false
 * handler, and the fields have no setters, so the state never changes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DeviceConnectionEmpty : IDeviceConnection
    {
        private SmartHandler<DeviceConnectionStatus> status;
        private SmartHandler<string> errorMessage;

        public DeviceConnectionEmpty()
        {
            // The toggle is built from a label only, with no connect or disconnect actions.
            this.ConnectToggle = new SmartToggle("No Connection");

            this.status = new SmartHandler<DeviceConnectionStatus>(DeviceConnectionStatus.NotConnected);

            this.errorMessage = new SmartHandler<string>("Not Availble");
        }
 
        public ISmartToggle ConnectToggle
        {
            get;
            private set;
        }

        public ISmartHandler<DeviceConnectionStatus> Status
        {
            get { return this.status; }
        }

        public ISmartHandler<bool> IsConnected
        {
            // Returns the shared always-false handler rather than a field of its own.
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<string> ErrorMessage
        {
            get { return errorMessage; }
        }
    }
}
