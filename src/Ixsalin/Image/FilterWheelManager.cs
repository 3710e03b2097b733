/*
 * Chooses which filter wheel the rest of the program sees, based on a settable source. A listener
 * on Type points one FilterWheelHolder at the empty wheel, the camera's wheel or the external
 * device manager's wheel, so consumers keep one reference across switches. The connect toggle only
 * acts on the external device manager's toggle. The manager registers itself with a save file
 * under settingsDir.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FilterWheelManager : BaseListener, IFilterWheelManager
    {
        private ICamera2 camera;
        private FilterWheelHolder filterWheel;

        public FilterWheelManager(
                ITimingHelper timing,
                string settingsDir,
                IArtemisDLL dll,
                ICamera2 camera
            )
        {
            this.camera = camera;
            this.filterWheel = new FilterWheelHolder();

            // The external device manager is added as a child and owned by this manager.
            this.DeviceManager = AddChild(new DeviceManagerFilterWheel(timing, settingsDir, dll, false, false));

            // Labels and actions for the toggle that the rest of the program uses.
            this.ConnectDisconnectToggle = new SmartToggle(Connect, "Connect", Disconnect, "Disconnect");

            this.Type = new SmartHandler<FilterWheelSource>(FilterWheelSource.None);

            // Every change of Type rewires the shared holder through OnTypeChanged.
            AddListen(Type, OnTypeChanged);
            AddSaveFile(this, Path.Combine(settingsDir, "FilterWheelManager.txt"));
        }

        private void Connect()
        {
            // Connect does nothing unless the source is External; for None or Internal, switching
            // the toggle on has no effect here.
            if(Type.Value == FilterWheelSource.External)
            {
                ISmartToggleExtender.DoOn(this.DeviceManager.ConnectDisconnectToggle);
            }
        }

        private void Disconnect()
        {
            // Disconnect always switches the external manager's toggle off, whatever the current
            // source.
            ISmartToggleExtender.DoOff(this.DeviceManager.ConnectDisconnectToggle);
        }

        private void OnTypeChanged()
        {
            switch(Type.Value)
            {
                // Values not listed below leave the holder pointing at its previous wheel.
                default:
                    return;

                case FilterWheelSource.None:
                    // Points at the shared inert wheel, whose connection stays NotConnected.
                    this.filterWheel.Set(FilterWheelEmpty.Empty);
                    return;

                case FilterWheelSource.Internal:
                    // Forwards to the wheel the camera exposes.
                    this.filterWheel.Set(this.camera.FilterWheel);
                    return;

                case FilterWheelSource.External:
                    // Forwards to the device manager's wheel object as it is at the moment of the
                    // change.
                    this.filterWheel.Set(this.DeviceManager.FilterWheel);
                    return;
            }
        }

        public ISetableSmartHandler<FilterWheelSource> Type
        {
            get;
            private set;
        }

        public IFilterWheel FilterWheel
        {
            get { return this.filterWheel; }
        }

        public IDeviceManagerFilterWheel DeviceManager
        {
            get;
            private set;
        }

        public ISmartToggle ConnectDisconnectToggle
        {
            get;
            private set;
        }
    }
}
