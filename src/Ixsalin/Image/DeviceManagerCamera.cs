/*
 * Keeps a list of selectable cameras reported by the Artemis library, remembers the last connected
 * choice in a settings file, and connects the selected camera into a Camera2Holder that Camera
 * exposes. A repeating Cycle rebuilds the list when the library's device count or the mock-guider
 * flag changes, then rebinds SelectedDevice to the matching new entry. Connecting looks up the
 * selected serial and name again by device index and wraps either a real Camera2 or a mock guide
 * camera. The extension methods add a None check and lookup by name and serial.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IDeviceManagerCameraExtender
    {
        /// <summary>
        /// A null selection counts as None, as does any device named None.
        /// </summary>
        public static bool SelectedDeviceIsNone(this IDeviceManagerCamera manager)
        {
            IDevice d = manager.SelectedDevice.Value;
            if (d == null)
            {
                return true;
            }
            return d.Name == "None";
        }

        /// <summary>
        /// Leaves the selection unchanged when no entry matches; the arguments are passed on as
        /// serial, then name.
        /// </summary>
        public static void TrySelectDevice(this IDeviceManagerCamera manager, string name, string serial)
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

    public class DeviceManagerCamera : ArrayBase<IDevice, Device>, IDeviceManagerCamera
    {
        public DeviceManagerCamera(ITimingHelper timing, string settingsDir, IArtemisDLL dll, bool connectOnChange = false, IFastModeStreamWriter fmsw = null)
            : base(timing)
        {
            this.timing = timing;
            this.dll = dll;
            this.connectOnChange = connectOnChange;
            this.fmsw = fmsw;

            // -1 makes the first Cycle rebuild the list unless the library reports a count of -1.
            refreshDeviceCount = -1;
            hasGuideCamera = false;
            camera = new Camera2Holder();
            cameraDir = Path.Combine(settingsDir, "Cameras");
            emptyDevice = new Device(string.Empty, "None");
            savedDevice = new Device(string.Empty, "None");
            guideCameraDevice = new Device(string.Empty, "MockGuideCamera");
            guideCameraMock = new Mock.GuideCameraMock(timing, string.Empty);

            AllowMockGuider = new SmartHandler<bool>(false);
            ConnectDisconnectToggle = new SmartToggle(OnConnect, "Connect", OnDisconnect, "Disconnect");

            this.AddSaveFile(savedDevice, Path.Combine(settingsDir, "DeviceManagerCamera.txt"), true);
            AddRepeat(Cycle, "DeviceManagerCamera");

            // Starts on the None entry, then points at savedDevice, the object registered with the
            // settings file; Cycle later replaces it with the equal list entry.
            SelectedDevice = new SmartHandler<IDevice>((IDevice)emptyDevice);
            SelectedDevice.Value = savedDevice;

            // In this mode every selection change disconnects and then reconnects at once.
            if (connectOnChange)
            {
                AddListen(SelectedDevice, OnConnectOnChange, false);
            }
        }

        private void Cycle()
        {
            // Rebuilding is skipped while neither the device count nor AllowMockGuider has changed
            // since the last rebuild.
            int count = dll.RefreshDevicesCount();
            if (refreshDeviceCount == count &&
                hasGuideCamera == AllowMockGuider.Value)
            {
                return;
            }

            refreshDeviceCount = count;
            hasGuideCamera = AllowMockGuider.Value;

            // The list order is None, the mock guide camera if allowed, the remembered device, and
            // then each camera found.
            Clear(false);
            Add(emptyDevice, false);
            if (hasGuideCamera)
            {
                Add(new Device(guideCameraDevice.Serial, guideCameraDevice.Name), false);
            }

            Device saved = null;
            // A remembered real device is listed as not present until the scan below finds it,
            // e.g. a saved camera that is unplugged stays selectable but shows (Not Available).
            if (!savedDevice.IsTheSameAs(emptyDevice) &&
                !savedDevice.IsTheSameAs(guideCameraDevice))
            {
                savedDevice.IsPresent = false;
                saved = Add(new Device(savedDevice.Serial, savedDevice.Name, false)) as Device;
            }

            int i = -1;
            // Device indexes run from 0 up to the first index that is not present; non-camera
            // entries and those whose name or serial can't be read are skipped.
            while (true)
            {
                i++;
                bool present = dll.DevicePresent(i);
                if (!present)
                {
                    break;
                }

                string name;
                bool isCamera = dll.DeviceIsCamera(i);
                if (!isCamera || !dll.DeviceName(i, out name))
                {
                    continue;
                }

                string serial = string.Empty;
                if (!dll.DeviceSerial(i, out serial))
                {
                    continue;
                }

                // The remembered device is marked present instead of being added a second time.
                if (saved != null && saved.IsTheSameAs(serial, name))
                {
                    saved.IsPresent = true;
                }
                else
                {
                    Add(new Device(serial, name), false);
                }
            }

            // Clearing the list removed the objects the selection pointed at, so the selection
            // moves to the new entry with the same serial and name; with no match it keeps the old
            // object.
            IDevice selectedDevice = SelectedDevice.Value;
            int length = Count;
            for (i = 0; i < length; i++)
            {
                if (SimpleArray[i].IsTheSameAs(selectedDevice.Serial, selectedDevice.Name))
                {
                    SelectedDevice.Value = SimpleArray[i];
                    break;
                }
            }

            FireUpdated();
        }

        private void OnConnect()
        {
            // The selection is remembered before anything else, so choosing None is saved too.
            savedDevice.SetFrom(SelectedDevice.Value);

            if (emptyDevice.IsTheSameAs(SelectedDevice.Value))
            {
                return;
            }

            // Device is mock camera
            if (guideCameraDevice.IsTheSameAs(SelectedDevice.Value))
            {
                guideCameraMock.Connect();
                guideCameraMock.Settings.PixelsPerSecond.Value.Value = 2;
                camera.Set(guideCameraMock);
                return;
            }

            int i = -1;
            while (true)
            {
                i++;
                bool present = dll.DevicePresent(i);
                if (!present)
                {
                    break;
                }

                string name;
                bool isCamera = dll.DeviceIsCamera(i);
                if (!isCamera || !dll.DeviceName(i, out name))
                {
                    continue;
                }

                string serial = string.Empty;
                if (!dll.DeviceSerial(i, out serial))
                {
                    continue;
                }

                if (!SelectedDevice.Value.IsTheSameAs(serial, name))
                {
                    continue;
                }

                // The index found by the same scan that Cycle uses is opened, and the new camera
                // is added as a child of this manager.
                IntPtr deviceInstance = dll.Connect(i);
                camera.Set(AddChild(new Camera2(timing, cameraDir, deviceInstance, dll, null, fmsw)));
                return;
            }

            // The device was not found
            camera.Set(Camera2s.Empty);
        }

        private void OnDisconnect()
        {
            // The held camera is disconnected before the holder is emptied.
            camera.Disconnect();
            camera.Clear();
        }

        private void OnConnectOnChange()
        {
            OnDisconnect();
            OnConnect();
        }

        public ISmartToggle ConnectDisconnectToggle { get; private set; }

        public ISetableSmartHandler<IDevice> SelectedDevice { get; private set; }

        public ICamera2 Camera { get { return camera; } }

        public ISetableSmartHandler<bool> AllowMockGuider { get; private set; }

        public ISetableSmartHandler<string> MockCameraImage
        {
            get
            {
                return guideCameraMock.Settings.ImageFile;
            }
        }

        private ITimingHelper timing;
        private IArtemisDLL dll;
        private int refreshDeviceCount;
        private bool hasGuideCamera;
        private Device emptyDevice;
        private Device savedDevice;
        private Device guideCameraDevice;
        private Camera2Holder camera;
        private Mock.GuideCameraMock guideCameraMock;
        private string cameraDir;
        private bool connectOnChange;
        private IFastModeStreamWriter fmsw;
    }
}
