/*
 * Drives a camera-attached filter wheel through the Artemis library handle passed to Set. A
 * DeviceConnection toggle runs OnConnect and OnDisconnect, which mark the connection state and
 * save the filters. A repeating cycle polls wheel info while connected and publishes the position
 * count, position and moving state. Each change written to Target sends a move command. Until Set
 * reports a wheel, connecting leaves the status unchanged.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class InternalFilterWheel : BaseTimeListener, IFilterWheel
    {
        private IArtemisDLL dll;
        private IntPtr handle;
        /// <summary>
        /// Decides both whether connecting marks the connection Connected and whether disconnecting
        /// saves the filters.
        /// </summary>
        private bool hasFilterWheel;
        private DeviceConnection deviceConnection;
        private SmartHandler<string> serialNumber;
        private SmartHandler<FilterWheelType> type;
        private SmartHandler<int> nmrPosition;
        private SmartHandler<int> position;
        private SmartHandler<int> target;
        private SmartHandler<FilterWheelState> state;
        private Filters filters;

        public InternalFilterWheel(
                ITimingHelper timing,
                IArtemisDLL dll
            )
            : base(timing)
        {
            this.dll = dll;

            this.handle = IntPtr.Zero;
            this.hasFilterWheel = false;
            // The toggle's connect and disconnect actions are OnConnect and OnDisconnect below.
            this.deviceConnection = new DeviceConnection(OnConnect, OnDisconnect);
            this.serialNumber = new SmartHandler<string>(string.Empty);
            this.type = new SmartHandler<FilterWheelType>(FilterWheelType.Internal);
            this.nmrPosition = new SmartHandler<int>(0);
            this.position = new SmartHandler<int>(0);
            this.target = new SmartHandler<int>(-1);
            this.state = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);
            // Filters is a child of this listener.
            this.filters = AddChild(new Filters());

            // Each change of target goes straight to the library as a move, using the handle
            // stored at that moment.
            AddListen(target, () =>
            {
                dll.FilterWheelMove(this.handle, target.Value);
            });

            // Polling starts at construction, but Cycle returns early until the connection reports
            // Connected.
            AddRepeat(Cycle, "InternalFilterWheel-Cycle");
        }

        private void OnConnect()
        {
            // Without a wheel, status stays as it was (initially NotConnected), so IsConnected
            // stays false.
            if(this.hasFilterWheel)
            {
                this.deviceConnection.SetConnected();
            }

            // Polls once right away, so values update without waiting for the next repeat.
            Cycle();
        }

        private void OnDisconnect()
        {
            this.deviceConnection.SetDisconnected();

            // Status is marked NotConnected first, and the filters are saved only when a wheel
            // exists.
            if(this.hasFilterWheel)
            {
                this.filters.SaveFilters();
            }
        }

        /// <summary>
        /// Stores the handle, serial and wheel flag before querying the library, so the query and
        /// any later connect use the new handle.
        /// </summary>
        public void Set(IntPtr handle, string name, string serialNumber, bool hasFilterWheel, bool connectNow)
        {
            this.handle = handle;
            this.serialNumber.Value = serialNumber;
            this.hasFilterWheel = hasFilterWheel;

            int nmrPositions, state, currentPosition, targetPosition;

            // Queried here only for the position count; the other outputs are discarded.
            dll.FilterWheelInfo(handle, out nmrPositions, out state, out currentPosition, out targetPosition);

            if(hasFilterWheel)
            {
                // Only a real wheel sets up its filters, e.g. a reported count of 5 gives
                // Set(name, serialNumber, 5).
                this.filters.Set(name, serialNumber, nmrPositions);
            }

            if(connectNow)
            {
                // Switching the toggle on runs OnConnect, which also polls once.
                ISmartToggleExtender.DoOn(this.deviceConnection.ConnectToggle);
            }
        }

        private void Cycle()
        {
            // Nothing is read from the library while disconnected.
            if(!IDeviceConnectionExtender.IsConnected(deviceConnection))
            {
                return;
            }

            int nmrPositions, state, currentPosition, targetPosition;

            // A failed info call leaves the previously published values unchanged.
            if(!dll.FilterWheelInfo(this.handle, out nmrPositions, out state, out currentPosition, out targetPosition))
            {
                return;
            }

            nmrPosition.Value = nmrPositions;
            // Only 0 maps to Idle; any other state code maps to Moving.
            this.state.Value = state == 0 ? FilterWheelState.Idle : FilterWheelState.Moving;
            // Target is not refreshed from the library; only the count, state and position are.
            position.Value = currentPosition;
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
    }
}
