/*
 * The same connection-state model as DeviceConnection, but each state value is a
 * ThreadSafeSmartHandler built with the given timing helper. Callers supply connect and disconnect
 * actions and report progress through the Set methods, which write the message before the status.
 * A listener on status keeps IsConnected equal to whether the status is Connected.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ThreadSafeDeviceConnection : BaseListener, IDeviceConnection
    {
        /// <summary>
        /// A DeviceConnectionEmpty separate from the one DeviceConnection.Empty returns.
        /// </summary>
        private static IDeviceConnection empty = new DeviceConnectionEmpty();

        public static IDeviceConnection Empty
        {
            get
            {
                return empty;
            }
        }

        private ThreadSafeSmartHandler<DeviceConnectionStatus> status;
        private ThreadSafeSmartHandler<bool> isConnected;
        private ThreadSafeSmartHandler<string> errorMessage;

        public ThreadSafeDeviceConnection(
                ITimingHelper timing,
                Action onConnect,
                Action onDisconnect
            )
            : this(
                timing, 
                new SmartAction(onConnect), 
                new SmartAction(onDisconnect)
            )
        {
        }

        public ThreadSafeDeviceConnection(
                ITimingHelper timing,
                ISmartAction onConnect,
                ISmartAction onDisconnect
            )
        {
            // The toggle is a plain SmartToggle; only the three state values use thread-safe
            // handlers.
            this.ConnectToggle = new SmartToggle(onConnect, "Connect", onDisconnect, "Disconnect");

            // Each handler receives the caller's timing helper along with its starting value.
            this.status = new ThreadSafeSmartHandler<DeviceConnectionStatus>(timing, DeviceConnectionStatus.NotConnected);

            this.isConnected = new ThreadSafeSmartHandler<bool>(timing, false);

            this.errorMessage = new ThreadSafeSmartHandler<string>(timing, "Not Connected");
            
            // Rewritten on every status change, e.g. Connecting then Connected moves it from false
            // to true.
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
        /// Message before status, as in every setter here, so a status listener finds the matching
        /// text.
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
        /// Stores the caller's text as given; it becomes the third field of a CheckConnected
        /// failure line.
        /// </summary>
        public void SetFailedToConnect(string error)
        {
            this.errorMessage.Value = error;
            this.status.Value = DeviceConnectionStatus.FailedToConnect;
        }
    }
}
