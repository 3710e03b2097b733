/*
 * Tracks a device's connection state as observable values and exposes a toggle that runs the
 * caller's connect and disconnect actions. Owners report progress through the Set methods, each of
 * which writes the message before the status. A listener on status keeps IsConnected true only
 * while the status is Connected. The shared Empty instance is a DeviceConnectionEmpty, not an
 * instance of this class.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DeviceConnection : BaseListener, IDeviceConnection
    {
        /// <summary>
        /// Single shared placeholder handed out by Empty.
        /// </summary>
        private static IDeviceConnection empty = new DeviceConnectionEmpty();

        public static IDeviceConnection Empty
        {
            get
            {
                return empty;
            }
        }

        private SmartHandler<DeviceConnectionStatus> status;
        private SmartHandler<bool> isConnected;
        private SmartHandler<string> errorMessage;

        public DeviceConnection(Action onConnect, Action onDisconnect)
            : this(new SmartAction(onConnect), new SmartAction(onDisconnect))
        {
        }

        public DeviceConnection(ISmartAction onConnect, ISmartAction onDisconnect)
        {
            // The toggle only receives the two actions and has no reference to status, so those
            // actions must call the Set methods to change the reported state.
            this.ConnectToggle = new SmartToggle(onConnect, "Connect", onDisconnect, "Disconnect");

            this.status = new SmartHandler<DeviceConnectionStatus>(DeviceConnectionStatus.NotConnected);

            this.isConnected = new SmartHandler<bool>(false);

            this.errorMessage = new SmartHandler<string>("Not Connected");
            
            // Recomputes IsConnected on each status change, e.g. Connecting gives false, Connected
            // gives true and FailedToConnect gives false.
            AddListen(status, () =>
            {
                isConnected.Value = status.Value == DeviceConnectionStatus.Connected;
            });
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
            get { return isConnected; }
        }

        public ISmartHandler<string> ErrorMessage
        {
            get { return errorMessage; }
        }

        /// <summary>
        /// The message is written first, so anything reacting to the status change already sees the
        /// matching text.
        /// </summary>
        public void SetDisconnected()
        {
            this.errorMessage.Value = "Not Connected";
            this.status.Value = DeviceConnectionStatus.NotConnected;
        }

        public void SetConnecting()
        {
            this.errorMessage.Value = "Connecting";
            this.status.Value = DeviceConnectionStatus.Connecting;
        }

        public void SetConnected()
        {
            this.errorMessage.Value = "Connected";
            this.status.Value = DeviceConnectionStatus.Connected;
        }

        /// <summary>
        /// The caller's error text replaces the message, and Print and CheckConnected report it for
        /// this state.
        /// </summary>
        public void SetFailedToConnect(string error)
        {
            this.errorMessage.Value = error;
            this.status.Value = DeviceConnectionStatus.FailedToConnect;
        }
    }
}
