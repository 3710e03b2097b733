/*
 * Keeps a selectable list of devices reported through the IQSIDLL wrapper and opens a filter wheel
 * on the chosen one. A repeating Cycle polls the device count. Only when that count changes does
 * it rebuild the list from a "None" entry, the saved device and each probed device, then point
 * SelectedDevice at the matching entry. OnConnect copies the selection into savedDevice, which is
 * persisted to a settings file, and keeps the matching device's handle open inside filterWheel.
 * OnDisconnect turns the wheel off and releases that handle, and with connectOnChange a selection
 * change runs disconnect then connect.
 */
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image.DORVILIA
{
    public class DORVILIADeviceManagerFilterWheel : ArrayBase<IDevice, Device>, IDeviceManagerFilterWheel
    {
        /// <summary>
        /// Created once in the constructor and used only to ask for the device count in Cycle.
        /// </summary>
        private uint tempHandle;
        /// <summary>
        /// Last count seen by Cycle. OnConnect also uses it as the number of devices to probe.
        /// </summary>
        private int prevCount;
        private bool connectOnChange;
        private ITimingHelper timing;
        private IQSIDLL dll;
        /// <summary>
        /// Handle of the connected device, left open after a match in OnConnect and released in
        /// OnDisconnect.
        /// </summary>
        private uint handle;
        /// <summary>
        /// Placeholder for "no device", always added first to the list.
        /// </summary>
        private Device emptyDevice;
        private Device savedDevice;
        private FilterWheelHolder filterWheel;

        public DORVILIADeviceManagerFilterWheel(ITimingHelper timing, string settingsDir, IQSIDLL dll, bool connectOnChange = false, bool allowInternal=false) : base(timing)
        {
            this.timing=timing;
            this.dll=dll;
            this.connectOnChange=connectOnChange;

            this.filterWheel=new FilterWheelHolder(null);
            this.emptyDevice=new Device(string.Empty, "None", true);

            this.savedDevice=new Device(string.Empty, "None", true);

            this.ConnectDisconnectToggle=new SmartToggle(OnConnect, "Connect", OnDisconnect, "Disconnect");
            
            this.AddSaveFile(this.savedDevice, System.IO.Path.Combine(settingsDir, "DeviceManagerFilterWheel.txt"), true);

            this.AddRepeat(Cycle, "DeviceManagerFilterWheel");

            SelectedDevice=new SmartHandler<IDevice>(this.emptyDevice);
            // The selection starts as the saved object itself; the first rebuild swaps it for the
            // equal list entry.
            SelectedDevice.Value=this.savedDevice;

            if (connectOnChange)
            {
                AddListen(this.SelectedDevice, OnConnectOnChange, false);
            }

            // Starting at -1 makes the first Cycle rebuild even when zero devices are reported.
            this.prevCount=-1;
            this.tempHandle=this.dll.CreateHandle();
        }

        protected override void DoShutdown()
        {
            base.DoShutdown();

            OnDisconnect();
        }

        private void Cycle()
        {
            int count;

            this.dll.AvailableCameraCount(this.tempHandle, out count);

            if (count==prevCount)
            {
                // return if nothing has changed
                return;
            }

            this.prevCount=count;

            // clear down
            Clear(false);

            Add(this.emptyDevice, false);

            Device foundSaved=null;

            // A saved device is listed as not present, so it stays selectable while unplugged. For
            // example, with saved serial A and a count of 0, the list is None then A (absent).
            if (!this.savedDevice.IsTheSameAs(this.emptyDevice))
            {
                this.savedDevice.IsPresent=false;

                foundSaved=Add(new Device(this.savedDevice.Serial, this.savedDevice.Name, false), true);
            }

            uint tempHandle;
            string[] availableCameras;
            string name;

            for (int i=0; i<count; i++)
            {
                tempHandle=this.dll.CreateHandle();
                
                // The index i into this 16-slot list assumes the wrapper returns devices in the
                // same order on every call.
                availableCameras=Enumerable.Repeat("", 16).ToArray();

                this.dll.AvailableCameras(tempHandle, ref availableCameras, 16);

                this.dll.SetSerialNumber(tempHandle, availableCameras[i], 16);
                // Each device is briefly connected only to read its model name, because entries
                // are matched on serial and name together.
                this.dll.Connect(tempHandle);

                this.dll.GetModelName(tempHandle, out name, 68);

                this.dll.Disconnect(tempHandle);
                this.dll.ReleaseHandle(tempHandle);


                // Reuse the saved entry instead of adding a duplicate for the same device.
                if (foundSaved!=null && foundSaved.IsTheSameAs(availableCameras[i], name))
                {
                    // the saved one is found again, let's set it as present
                    foundSaved.IsPresent=true;
                }
                else
                {
                    Add(new Device(availableCameras[i], name), false);
                }
            }

            // Rebuilding replaced the list objects, so the selection is matched by serial and name
            // and reassigned to the new instance. If nothing matches, it keeps the old object.
            IDevice selected=this.SelectedDevice.Value;

            int tot=Count;
            for (int j=0; j<tot; j++)
            {
                if (this.SimpleArray[j].IsTheSameAs(selected.Serial, selected.Name))
                {
                    this.SelectedDevice.Value=this.SimpleArray[j];

                    break;
                }
            }

            FireUpdated();
        }

        private void OnConnect()
        {
            IDevice current=this.SelectedDevice.Value;

            // This runs before the empty check, so choosing None also saves None.
            this.savedDevice.SetFrom(current);

            if (this.emptyDevice.IsTheSameAs(current))
            {
                return;
            }

            string[] availableCameras;
            string name;

            for (int i=0; i<this.prevCount; i++)
            {
                this.handle=this.dll.CreateHandle();
                
                availableCameras=Enumerable.Repeat("", 16).ToArray();

                this.dll.AvailableCameras(this.handle, ref availableCameras, 16);

                this.dll.SetSerialNumber(this.handle, availableCameras[i], 16);
                this.dll.Connect(this.handle);

                this.dll.GetModelName(this.handle, out name, 68);

                // On a match the handle stays connected, is handed to the internal wheel and the
                // loop stops.
                if (SelectedDevice.Value.IsTheSameAs(availableCameras[i], name))
                {
                    var holder=new DORVILIAInternalFilterWheel(this.timing, this.dll);
                    
                    holder.Set(this.handle, name, availableCameras[i], true);
                    
                    this.filterWheel.Set(holder);

                    break;
                }
                else
                {
                    // The handle of a non-matching camera is disconnected and released here
                    // before the next iteration replaces it.
                    this.dll.Disconnect(this.handle);
                    this.dll.ReleaseHandle(this.handle);
                    this.handle=default(uint);

                    // Each mismatch resets the holder, so it ends empty when no device matches.
                    this.filterWheel.Set(FilterWheelEmpty.Empty);
                }
            }
        }

        private void OnDisconnect()
        {
            // The wheel is switched off before the holder is cleared and the handle released.
            this.filterWheel.Connection.ConnectToggle.DoOff();

            this.filterWheel.Clear();

            this.dll.Disconnect(this.handle);
            this.dll.ReleaseHandle(this.handle);
        }

        private void OnConnectOnChange()
        {
            // Disconnecting first releases the old handle before OnConnect overwrites the handle
            // field.
            OnDisconnect();
            OnConnect();
        }

        public ISmartToggle ConnectDisconnectToggle {get; private set;}
        public ISetableSmartHandler<IDevice> SelectedDevice {get; private set;}

        /// <summary>
        /// Returns the holder, so callers keep one object across reconnects.
        /// </summary>
        public IFilterWheel FilterWheel{get {return this.filterWheel;}}
    }
}
