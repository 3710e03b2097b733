using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// DORVILIA filterwheel wrapper
    /// </summary>
    public class DORVILIAInternalFilterWheel : BaseTimeListener, IFilterWheel
    {
        /// <summary>
        /// The dll.
        /// </summary>
        private IQSIDLL dll;

        /// <summary>
        /// The handle.
        /// </summary>
        private uint handle;

        /// <summary>
        /// The connection.
        /// </summary>
        private DeviceConnection deviceConnection;

        /// <summary>
        /// The serial number.
        /// </summary>
        private SmartHandler<string> serialNumber;

        /// <summary>
        /// The type.
        /// </summary>
        private SmartHandler<FilterWheelType> type;

        /// <summary>
        /// The number of positions.
        /// </summary>
        private SmartHandler<int> nmrPosition;

        /// <summary>
        /// The current position.
        /// </summary>
        private SmartHandler<int> position;

        /// <summary>
        /// The target position.
        /// </summary>
        private SmartHandler<int> target;

        /// <summary>
        /// The state.
        /// </summary>
        private SmartHandler<FilterWheelState> state;

        /// <summary>
        /// The filters.
        /// </summary>
        private Filters filters;

        /// <summary>
        /// Initializes a new instance of the <see cref="DORVILIAInternalFilterWheel"/> class.
        /// </summary>
        /// <param name="timing">The timing.</param>
        /// <param name="dll">The dll.</param>
        public DORVILIAInternalFilterWheel(ITimingHelper timing, IQSIDLL dll)
            : base(timing)
        {
            this.dll = dll;
            this.handle = 0;
            this.deviceConnection = new DeviceConnection(this.OnConnect, this.OnDisconnect);

            // values
            this.serialNumber = new SmartHandler<string>(string.Empty);
            this.type = new SmartHandler<FilterWheelType>(FilterWheelType.Internal);
            this.nmrPosition = new SmartHandler<int>(0);
            this.position = new SmartHandler<int>(0);
            // A target of -1 means no move has been requested yet.
            this.target = new SmartHandler<int>(-1);
            this.state = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);
            this.filters = this.AddChild<Filters>(new Filters());

            // Any change to Target immediately sends a move command to the wheel.
            this.AddListen(this.target, () => { dll.SetFilterWheelPosition(this.handle, this.target.Value); }, false);
            // Polling runs all the time, but Cycle does nothing until the device is connected.
            this.AddRepeat(this.Cycle, "DORVILIAInternalFilterWheel-Cycle");
        }

        /// <summary>
        /// When connect.
        /// </summary>
        private void OnConnect()
        {
            this.deviceConnection.SetConnected();
            this.Cycle();
        }

        /// <summary>
        /// When disconnect.
        /// </summary>
        private void OnDisconnect()
        {
            // Filters are saved on every disconnect.
            this.deviceConnection.SetDisconnected();
            this.filters.SaveFilters();
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="name">The name.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="connectNow">if set to <c>true</c> [connect now].</param>
        public void Set(uint handle, string name, string serialNumber, bool connectNow)
        {
            this.handle = handle;
            this.serialNumber.Value = serialNumber;
            int nmrPos;
            // Counts are read right away so the filter list can be sized before any connection is
            // made.
            this.dll.GetFilterWheelPositionCount(handle, out nmrPos);
            int pos;
            this.dll.GetFilterWheelPosition(handle, out pos);
            this.nmrPosition.Value = nmrPos;

            this.filters.Set(name, serialNumber, nmrPos);
            if (connectNow)
            {
                this.deviceConnection.ConnectToggle.DoOn();
            }
        }

        /// <summary>
        /// Cycle the filter wheel
        /// </summary>
        private void Cycle()
        {
            if (!this.deviceConnection.IsConnected())
            {
                return;
            }

            int nmrPos, curPos;
            // If the position read fails, the previous values are kept unchanged.
            if (!this.dll.GetFilterWheelPosition(this.handle, out curPos))
            {
                // nothing we can do, probably disconnected
                return;
            }

            this.dll.GetFilterWheelPositionCount(this.handle, out nmrPos);
            this.nmrPosition.Value = nmrPos;
            // The wheel reports -1 while moving, and that -1 is also stored as the position.
            this.state.Value = curPos == -1 ? FilterWheelState.Moving : FilterWheelState.Idle;
            this.position.Value = curPos;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public IDeviceConnection Connection
        {
            get
            {
                return this.deviceConnection;
            }
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public ISmartHandler<string> SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public ISmartHandler<FilterWheelType> Type
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Gets the nmr position.
        /// </summary>
        public ISmartHandler<int> NmrPosition
        {
            get
            {
                return this.nmrPosition;
            }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        public ISmartHandler<int> Position
        {
            get
            {
                return this.position;
            }
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        public ISetableSmartHandler<int> Target
        {
            get
            {
                return this.target;
            }
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public ISmartHandler<FilterWheelState> State
        {
            get
            {
                return this.state;
            }
        }

        /// <summary>
        /// Gets the filters.
        /// </summary>
        public IFilters Filters
        {
            get
            {
                return this.filters;
            }
        }
    }
}
