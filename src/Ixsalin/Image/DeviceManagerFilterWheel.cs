/*
 * Lists filter wheels from the Artemis library and connects the selected one into a
 * FilterWheelHolder. The list holds external wheels and, when allowInternal is set, cameras with a
 * built-in wheel. Cycle rebuilds the list only when the library's device count changes and rebinds
 * SelectedDevice to the matching new entry; the last connected choice is kept in a settings file.
 * External wheels are stored with the reported name as serial and the type moniker as name, which
 * lets OnConnect tell them apart from internal wheels by name alone before scanning again for the
 * matching device. Shutdown disconnects the wheel.
 */
using System;
using System.IO;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    public static class IDeviceManagerFilterWheelExtender
    {
        /// <summary>
        /// A null selection and any device named None both count as no selection.
        /// </summary>
        public static bool SelectedDeviceIsNone(this IDeviceManagerFilterWheel manager)
        {
            IDevice d = manager.SelectedDevice.Value;
            if (d == null)
            {
                return true;
            }
            return d.Name == "None";
        }

        /// <summary>
        /// Stops at the first match and otherwise keeps the current selection.
        /// </summary>
        public static void TrySelectDevice(this IDeviceManagerFilterWheel manager, string name, string serial)
        {
            foreach (IDevice d in manager)
            {
                if (d.IsTheSameAs(serial, name))
                {
                    manager.SelectedDevice.Value = d;
                    return;
                }
            }
        }
    }

    public class DeviceManagerFilterWheel : ArrayBase<IDevice, Device>, IDeviceManagerFilterWheel
    {
        /// <summary>
        /// allowInternal adds cameras with built-in filter wheels to the list; connectOnChange
        /// makes each selection change reconnect.
        /// </summary>
        public DeviceManagerFilterWheel(ITimingHelper timing, string settingsDir, IArtemisDLL dll, bool connectOnChange = false, bool allowInternal = false)
            : base(timing)
        {
            this.timing = timing;
            this.dll = dll;
            this.connectOnChange = connectOnChange;
            this.allowInternal = allowInternal;

            refreshDeviceCount = 0;
            filterWheel = new FilterWheelHolder();
            emptyDevice = new Device(string.Empty, "None");
            savedDevice = new Device(string.Empty, "None");

            ConnectDisconnectToggle = new SmartToggle(OnConnect, "Connect", OnDisconnect, "Disconnect");

            this.AddSaveFile(savedDevice, Path.Combine(settingsDir, "DeviceManagerFilterWheel.txt"), true);
            AddRepeat(Cycle, "DeviceManagerFilterWheel");

            // Starts on None, then points at savedDevice, the object the settings file is
            // registered on, until Cycle swaps in the equal list entry.
            SelectedDevice = new SmartHandler<IDevice>((IDevice)emptyDevice);
            SelectedDevice.Value = savedDevice;

            if (connectOnChange)
            {
                AddListen(SelectedDevice, OnConnectOnChange, false);
            }
        }

        /// <summary>
        /// Runs the base shutdown first, then releases the connected wheel and empties the holder.
        /// </summary>
        protected override void DoShutdown()
        {
            base.DoShutdown();
            OnDisconnect();
        }

        private void Cycle()
        {
            int count = dll.RefreshDevicesCount();
            // Only a change in the library's device count triggers a rebuild.
            if (refreshDeviceCount == count)
            {
                return;
            }
            refreshDeviceCount = count;

            Clear(false);
            Add(emptyDevice, false);

            // A remembered wheel other than None is listed as not present until a scan below finds
            // it again.
            Device saved = null;
            if (!savedDevice.IsTheSameAs(emptyDevice))
            {
                savedDevice.IsPresent = false;
                saved = Add(new Device(savedDevice.Serial, savedDevice.Name, false)) as Device;
            }

            int i = -1;
            while (true)
            {
                i++;
                bool present = dll.EFWIsPresent(i);
                if (!present)
                {
                    break;
                }

                // Each external wheel is opened briefly to read its type and name, then
                // disconnected.
                IntPtr deviceInstance = dll.EFWConnect(i);

                ArtemisExternalFilterWheelType type;
                string name;
                bool hasDetails = dll.EFWGetDetails(deviceInstance, out type, out name);
                dll.EFWDisconnect(deviceInstance);
                // Wheels that give no details are left out of the list.
                if (hasDetails)
                {
                    // E.g. a wheel of type EFW2 reporting name N is listed with name EFW2/3 and
                    // serial N; other types use their enum name.
                    string moniker = GetFilterWheelName(type);

                    if (saved != null && saved.IsTheSameAs(name, moniker))
                    {
                        saved.IsPresent = true;
                    }
                    else
                    {
                        Add(new Device(name, moniker), false);
                    }
                }
            }

            // Internal wheels are cameras whose index reports a filter wheel; they keep the
            // camera's own serial and name.
            if (allowInternal)
            {
                i = -1;
                while (true)
                {
                    i++;
                    bool present = dll.DevicePresent(i);
                    if (!present)
                    {
                        break;
                    }

                    // check if it is a camera
                    if (!dll.DeviceIsCamera(i))
                    {
                        continue;
                    }

                    // check if it has a filter wheel
                    if (!dll.DeviceHasFilterWheel(i))
                    {
                        continue;
                    }

                    string name;
                    if (!dll.DeviceName(i, out name))
                    {
                        continue;
                    }

                    string serial = string.Empty;
                    if (!dll.DeviceSerial(i, out serial))
                    {
                        continue;
                    }

                    if (saved != null && saved.IsTheSameAs(serial, name))
                    {
                        saved.IsPresent = true;
                    }
                    else
                    {
                        Add(new Device(serial, name), false);
                    }
                }
            }

            // The rebuilt list holds new objects, so the selection moves to the entry with the
            // same serial and name; with no match it keeps the old object.
            IDevice selectedDevice = SelectedDevice.Value;
            int length = Count;
            for(i=0;i<length;i++)
            {
                if(SimpleArray[i].IsTheSameAs(selectedDevice.Serial, selectedDevice.Name))
                {
                    SelectedDevice.Value = SimpleArray[i];
                    break;
                }
            }

            FireUpdated();
        }

        private void OnConnect()
        {
            // A null selection does nothing, not even updating the remembered device.
            IDevice fw = SelectedDevice.Value;
            if (fw == null)
            {
                return;
            }

            // The choice is remembered before connecting, so a None choice is saved as well.
            savedDevice.SetFrom(fw);

            if (emptyDevice.IsTheSameAs(fw))
            {
                return;
            }

            //  check for internal filter wheels
            if (IsInternalFW(fw.Name))
            {
                // Looks for the camera whose name and serial both equal the selection, and opens
                // it through its camera index.
                int j = -1;
                while (true)
                {
                    j++;
                    bool present = dll.DevicePresent(j);
                    if (!present)
                    {
                        break;
                    }

                    // check if it is a camera
                    if (!dll.DeviceIsCamera(j))
                    {
                        continue;
                    }

                    // check if it has a filter wheel
                    if (!dll.DeviceHasFilterWheel(j))
                    {
                        continue;
                    }

                    string name;
                    if (!dll.DeviceName(j, out name))
                    {
                        continue;
                    }
                    if (name != fw.Name)
                    {
                        continue;
                    }

                    string serial = string.Empty;
                    if (!dll.DeviceSerial(j, out serial))
                    {
                        continue;
                    }
                    if (serial != fw.Serial)
                    {
                        continue;
                    }

                    IntPtr internalInstance = dll.Connect(j);
                    // The opened camera handle, name and serial are given to the new internal
                    // wheel.
                    InternalFilterWheel fwInternal = new InternalFilterWheel(timing, dll);
                    fwInternal.Set(internalInstance, name, serial, true, true);
                    filterWheel.Set(fwInternal);
                    return;
                }
            }
            else
            {
                // not an internal filter wheel so create a EFW one
                // find EFW
                int i = -1;
                while (true)
                {
                    i++;
                    bool present = dll.EFWIsPresent(i);
                    if (!present)
                    {
                        break;
                    }

                    // Wheels opened here that fail to give details or do not match are disconnected;
                    // a matching instance is handed to ExternalFilterWheel.
                    IntPtr deviceInstance = dll.EFWConnect(i);

                    ArtemisExternalFilterWheelType type;
                    string name;
                    if (!dll.EFWGetDetails(deviceInstance, out type, out name))
                    {
                        dll.EFWDisconnect(deviceInstance);
                        continue;
                    }

                    // The moniker is built the same way Cycle built the listed name, so the
                    // selection compares equal to it.
                    string moniker = GetFilterWheelName(type);
                    // If we ever get here, selected device cannot be EmptyDevice anymore
                    if (!SelectedDevice.Value.IsTheSameAs(name, moniker))
                    {
                        dll.EFWDisconnect(deviceInstance);
                        continue;
                    }

                    // The matching handle is not disconnected here; it is handed to the new
                    // external wheel.
                    filterWheel.Set(new ExternalFilterWheel(timing, dll, deviceInstance, true));
                    return;
                }
            }

            // We were unable to find the filter wheel
            filterWheel.Set(FilterWheelEmpty.Empty);
        }

        /// <summary>
        /// Turns the wheel's connection off before emptying the holder.
        /// </summary>
        private void OnDisconnect()
        {
            filterWheel.Connection.ConnectToggle.DoOff();
            filterWheel.Clear();
        }

        private void OnConnectOnChange()
        {
            OnDisconnect();
            OnConnect();
        }

        /// <summary>
        /// Only the three external monikers count as external, so any other name, such as a camera
        /// name listed for an internal wheel, is taken as internal.
        /// </summary>
        private bool IsInternalFW(string name)
        {
            switch (name)
            {
            case "EFW1":
            case "EFW2":
            case "EFW2/3":
                return false;
            }
            return true;
        }

        /// <summary>
        /// EFW2 maps to EFW2/3 and every other type to its enum name; IsInternalFW depends on these
        /// monikers.
        /// </summary>
        public static string GetFilterWheelName(ArtemisExternalFilterWheelType type)
        {
            if (type == ArtemisExternalFilterWheelType.EFW2)
            {
                return "EFW2/3";
            }
            return type.ToString();
        }

        public ISmartToggle ConnectDisconnectToggle { get; private set; }

        public ISetableSmartHandler<IDevice> SelectedDevice { get; private set; }

        public IFilterWheel FilterWheel { get { return filterWheel; } }

        private ITimingHelper timing;
        private IArtemisDLL dll;
        private int refreshDeviceCount;
        private Device emptyDevice;
        private Device savedDevice;
        private FilterWheelHolder filterWheel;
        private bool connectOnChange;
        private bool allowInternal;
    }
}
