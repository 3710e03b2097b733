/*
 * Wraps one external filter wheel reached through a native handle from the camera library.
 * SetHandle fills in the serial number, model, slot count and filter list from the device, or
 * clears them for a zero handle, which means no wheel. A repeating cycle polls the wheel for its
 * position and whether it is moving. Each change of Target is sent straight to the device as a new
 * position, and shutdown disconnects the handle and returns to the no-wheel state.
 */
#region using

using System;
using Ixsalin.Core;
using ArtemisDLL.NET;

#endregion

namespace Ixsalin.Image
{
    public class ExternalFilterWheel : BaseTimeListener, IFilterWheel
    {
        public ExternalFilterWheel(ITimingHelper timing, IArtemisDLL dll) : this(timing, dll, IntPtr.Zero, false)
        {
        }

        public ExternalFilterWheel(ITimingHelper timing, IArtemisDLL dll, IntPtr handle, bool connectNow) : base(timing)
        {
            this.dll = dll;
            // Created before SetHandle because SetHandle switches its toggle on or off.
            this.deviceConnection = new DeviceConnection(this.OnConnect, this.OnDisconnect);
            this.serialNumber = new SmartHandler<string>(string.Empty);
            this.type = new SmartHandler<FilterWheelType>(FilterWheelType.None);
            this.nmrPosition = new SmartHandler<int>(0);
            this.position = new SmartHandler<int>(0);
            // Thread-safe and starting at -1; each later write is forwarded to EFWSetPosition by
            // the listener below.
            this.target = new ThreadSafeSmartHandler<int>(timing, -1);
            this.state = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);
            // Default filter list for the no-wheel case; SetHandle replaces it when a real handle
            // is given.
            this.filters = new Filters();

            this.SetHandle(handle, connectNow);

            this.AddListen(this.target, () =>
            {
                dll.EFWSetPosition(this.handle, this.target.Value);
            },
            false);

            // The repeating poll does nothing while the handle is zero.
            this.AddRepeat(this.Cycle, "ExternalFilterWheel-Cycle", 100);
        }

        public IntPtr Handle
        {
            get { return this.handle; }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", this.type.Value, this.serialNumber.Value);
        }

        /// <summary>
        /// Does nothing without a handle. Otherwise it disconnects the native device, clears all
        /// reported values through SetHandle, then turns the connection off.
        /// </summary>
        protected override void DoShutdown()
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            this.dll.EFWDisconnect(this.handle);
            this.SetHandle(IntPtr.Zero, true);
            this.deviceConnection.ConnectToggle.DoOff();
        }

        /// <summary>
        /// If EFWGetPosition reports failure, the previous position and state are kept.
        /// </summary>
        private void Cycle()
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            int p;
            bool moving;
            if (this.dll.EFWGetPosition(this.handle, out p, out moving))
            {
                this.position.Value = p;
                this.state.Value = moving ? FilterWheelState.Moving : FilterWheelState.Idle;
            }
        }

        /// <summary>
        /// Connecting only succeeds with a device handle; with a zero handle the connection state
        /// is left unchanged.
        /// </summary>
        private void OnConnect()
        {
            if (this.handle != IntPtr.Zero)
            {
                this.deviceConnection.SetConnected();
            }
        }

        /// <summary>
        /// The filter list is saved on every disconnect.
        /// </summary>
        private void OnDisconnect()
        {
            this.deviceConnection.SetDisconnected();
            this.filters.SaveFilters();
        }

        /// <summary>
        /// A zero handle resets each reported value to its empty default and switches the
        /// connection off, but keeps the current filter list.
        /// </summary>
        private void SetHandle(IntPtr handle, bool connectNow)
        {
            this.handle = handle;
            if (handle == IntPtr.Zero)
            {
                this.serialNumber.Value = string.Empty;
                this.type.Value = FilterWheelType.None;
                this.nmrPosition.Value = 0;
                this.position.Value = 0;
                this.state.Value = FilterWheelState.Idle;
                this.deviceConnection.ConnectToggle.DoOff();
            }
            else
            {
                string serial;
                ArtemisDLL.NET.ArtemisExternalFilterWheelType artemisType;

                // If the details call fails, serial and type keep their previous values; an
                // unrecognised model also leaves type unchanged.
                if (this.dll.EFWGetDetails(handle, out artemisType, out serial))
                {
                    this.serialNumber.Value = serial;
                    switch (artemisType)
                    {
                        case ArtemisExternalFilterWheelType.EFW1:
                            this.type.Value = FilterWheelType.EFW1;
                            break;
                        case ArtemisExternalFilterWheelType.EFW2:
                            this.type.Value = FilterWheelType.EFW2;
                            break;
                        default:
                            break;
                    }
                }

                this.nmrPosition.Value = this.dll.EFWNmrPosition(handle);

                // The filter list is keyed by wheel name, serial number and slot count, so each
                // wheel gets its own list.
                this.filters = new Filters(DeviceManagerFilterWheel.GetFilterWheelName(artemisType),
                    this.serialNumber.Value, this.nmrPosition.Value);

                if (connectNow)
                {
                    this.deviceConnection.ConnectToggle.DoOn();
                }

                // An immediate poll makes position and state current before the first repeat.
                this.Cycle();
            }
        }

        public IDeviceConnection Connection
        {
            get { return this.deviceConnection; }
        }

        public ISmartHandler<string> SerialNumber
        {
            get { return this.serialNumber; }
        }

        public ISmartHandler<FilterWheelType> Type
        {
            get { return this.type; }
        }

        public ISmartHandler<int> NmrPosition
        {
            get { return this.nmrPosition; }
        }

        public ISmartHandler<int> Position
        {
            get { return this.position; }
        }

        public ISetableSmartHandler<int> Target
        {
            get { return this.target; }
        }

        public ISmartHandler<FilterWheelState> State
        {
            get { return this.state; }
        }

        public IFilters Filters
        {
            get { return this.filters; }
        }

        private IArtemisDLL dll;
        private IntPtr handle;
        private DeviceConnection deviceConnection;
        private SmartHandler<string> serialNumber;
        private SmartHandler<FilterWheelType> type;
        private SmartHandler<int> nmrPosition;
        private SmartHandler<int> position;
        private ThreadSafeSmartHandler<int> target;
        private SmartHandler<FilterWheelState> state;
        private Filters filters;
    }
}
