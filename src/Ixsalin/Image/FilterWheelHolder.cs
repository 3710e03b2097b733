/*
 * Gives consumers one long-lived IFilterWheel whose members can be rewired to any other wheel.
 * Each member is a holder. Set repoints every holder at the matching member of the given wheel,
 * and null clears them all. References taken from this object's properties stay valid while
 * FilterWheelManager switches between the empty, camera and external wheels. Connection and
 * Filters are nested holders with their own Set and Clear, so they are rewired the same way.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FilterWheelHolder : IFilterWheel
    {
        private DeviceConnectionHolder deviceConnection;
        private SmartHandlerHolder<string> serialNumber;
        private SmartHandlerHolder<FilterWheelType> type;
        private SmartHandlerHolder<int> nmrPosition;
        private SmartHandlerHolder<int> position;
        private SmartSettableHandlerHolder<int> target;
        private SmartHandlerHolder<FilterWheelState> state;
        private FiltersHolder filters;

        /// <summary>
        /// Each holder gets the value it reports while nothing is set: empty serial, type None,
        /// zero count, position and target, and Idle state.
        /// </summary>
        public FilterWheelHolder(IFilterWheel fiterWheel = null)
        {
            this.deviceConnection = new DeviceConnectionHolder();
            this.serialNumber = new SmartHandlerHolder<string>(string.Empty);
            this.type = new SmartHandlerHolder<FilterWheelType>(FilterWheelType.None);
            this.nmrPosition = new SmartHandlerHolder<int>(0);
            this.position = new SmartHandlerHolder<int>(0);
            this.target = new SmartSettableHandlerHolder<int>(0);
            this.state = new SmartHandlerHolder<FilterWheelState>(FilterWheelState.Idle);
            this.filters = new FiltersHolder();
        }

        /// <summary>
        /// Same as Set(null).
        /// </summary>
        public void Clear()
        {
            Set(null);
        }

        public void Set(IFilterWheel filterWheel)
        {
            if(filterWheel == null)
            {
                // Null detaches every member, including the nested connection and filters, so none
                // keeps following the old wheel.
                this.deviceConnection.Clear();
                this.serialNumber.Clear();
                this.type.Clear();
                this.nmrPosition.Clear();
                this.position.Clear();
                this.target.Clear();
                this.state.Clear();
                this.filters.Clear();
            }
            else
            {
                // The connection holder is repointed as a whole, so its status, flag, message and
                // toggle all follow the new wheel.
                this.deviceConnection.Set(filterWheel.Connection);
                this.serialNumber.SetHandler(filterWheel.SerialNumber);
                this.type.SetHandler(filterWheel.Type);
                this.nmrPosition.SetHandler(filterWheel.NmrPosition);
                this.position.SetHandler(filterWheel.Position);
                // Target is the one settable holder. With an InternalFilterWheel behind it, a new
                // target value reaching that wheel triggers FilterWheelMove.
                this.target.SetHandler(filterWheel.Target);
                this.state.SetHandler(filterWheel.State);
                // Filters goes through its own holder's Set, like the nested connection.
                this.filters.Set(filterWheel.Filters);
            }
        }

        /// <summary>
        /// Always the same holder object, whatever wheel is currently set.
        /// </summary>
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
