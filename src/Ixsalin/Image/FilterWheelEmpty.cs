/*
 * Inert filter wheel used where none is selected. It has fixed handlers holding empty, zero, None
 * or Idle values, the shared empty connection, and a ToString of "None" for display. One shared
 * instance is available through Empty, and FilterWheelManager sets it into its holder for the None
 * source.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FilterWheelEmpty : IFilterWheel
    {
        /// <summary>
        /// Created once, when the type is first used, and shared by every caller of Empty.
        /// </summary>
        private static IFilterWheel empty = new FilterWheelEmpty();

        public static IFilterWheel Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Target is settable through its interface, but nothing in this class listens to it, so
        /// writing it starts no movement.
        /// </summary>
        public FilterWheelEmpty()
        {
            this.SerialNumber = new SmartHandler<string>(string.Empty);
            this.Type = new SmartHandler<FilterWheelType>(FilterWheelType.None);
            this.NmrPosition = new SmartHandler<int>(0);
            this.Position = new SmartHandler<int>(0);
            this.Target = new SmartHandler<int>(0);
            this.State = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);
        }

        /// <summary>
        /// Returns the shared DeviceConnection.Empty, whose status stays NotConnected.
        /// </summary>
        public IDeviceConnection Connection
        {
            get { return DeviceConnection.Empty; }
        }

        public ISmartHandler<string> SerialNumber
        {
            get; 
            private set;
        }

        public ISmartHandler<FilterWheelType> Type
        {
            get; 
            private set;
        }

        public ISmartHandler<int> NmrPosition
        {
            get; 
            private set;
        }

        public ISmartHandler<int> Position
        {
            get; 
            private set;
        }

        public ISetableSmartHandler<int> Target
        {
            get; 
            private set;
        }

        public ISmartHandler<FilterWheelState> State
        {
            get; 
            private set;
        }

        public IFilters Filters
        {
            get; 
            private set;
        }

        /// <summary>
        /// Display text for the no-wheel case, the same text FocuserEmpty uses.
        /// </summary>
        public override string ToString()
        {
            return "None";
        }
    }
}
