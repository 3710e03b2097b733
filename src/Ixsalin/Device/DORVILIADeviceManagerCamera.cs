/*
 * Keeps a list of DORVILIA cameras with a fixed "None" entry at index 0. A repeating Cycle
 * rebuilds the list whenever the camera count from the DLL changes, then reselects an entry. Any
 * change of SelectedDevice disconnects the held camera, and OnConnect opens a new handle for the
 * selection and wraps it in a DORVILIACamera, exposed as Camera.
 */
using System;
using System.IO;
using System.Linq;

using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
  /// <summary>
  /// DORVILIA camera device manager.
  /// </summary>
  public class DORVILIADeviceManagerCamera : ArrayBase<IDevice, Device>, IDeviceManagerCamera
  {
    /// <summary>
    /// Created once in the constructor and used only to poll the camera count in Cycle.
    /// </summary>
    private uint tempHandle;
    private IQSIDLL dll;
    private ITimingHelper timing;

    /// <summary>
    /// Starting at -1 forces the first Cycle to rebuild the list even with zero cameras, since 0
    /// differs from -1.
    /// </summary>
    private int prevCount;
    private Device emptyDevice;
    private Device savedDevice;
    private Camera2Holder camera;
    private string cameraDir;
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="timing">Timing.</param>
    /// <param name="settingsDir">Directory to save settings to.</param>
    /// <param name="dll">IQSIDLL.</param>
    public DORVILIADeviceManagerCamera(ITimingHelper timing, string settingsDir, IQSIDLL dll)
      : base(timing)
    {
      this.timing = timing;
      this.dll = dll;
      this.camera = new Camera2Holder(null);
      this.cameraDir = Path.Combine(settingsDir, "Cameras");

      this.emptyDevice = new Device(string.Empty, "None", true);
      this.savedDevice = new Device(string.Empty, "None", true);
      this.ConnectDisconnectToggle = new SmartToggle(OnConnect, "Connect", OnDisconnect, "Disconnect");

      this.AddSaveFile(this.savedDevice, Path.Combine(settingsDir, "DeviceManagerCamera.txt"), true);

      this.AddRepeat(Cycle, nameof(DORVILIADeviceManagerCamera));

      // The handler starts at "None" and is then given savedDevice, so the stored selection is the
      // starting value before the listener is attached.
      this.SelectedDevice = new SmartHandler<IDevice>(this.emptyDevice);
      this.SelectedDevice.Value = this.savedDevice;
      this.AddListen(this.SelectedDevice, OnConnectOnChange);

      prevCount = -1;

      this.tempHandle = this.dll.CreateHandle();
    }

    private void Cycle()
    {
      int count;
      this.dll.AvailableCameraCount(tempHandle, out count);

      if (count == prevCount)
      {
        return;
      }
      prevCount = count;

      this.Clear(false);

      this.Add(this.emptyDevice, false);

      uint handle = this.dll.CreateHandle();
      // Sixteen blank slots are handed to the DLL to fill with serials, and 16 is passed as the
      // slot count.
      string[] serials = Enumerable.Repeat("                ", 16).ToArray();
      this.dll.AvailableCameras(handle, ref serials, 16);

      for (int i = 0; i < count; i++)
      {
        this.dll.SetSerialNumber(handle, serials[i], 16);

        if (this.dll.Connect(handle))
        {
          string model;
          this.dll.GetModelName(handle, out model, 68);
          this.dll.Disconnect(handle);

          this.Add(new Device(serials[i], model), false);
        }
        else
        {
          // A camera that fails the connect probe is still listed, with no model and marked not
          // present, so OnConnect will skip it.
          this.Add(new Device(serials[i], string.Empty, false), false);
        }

      }

      this.dll.ReleaseHandle(handle);
      // With count 1, index 1 is the only real camera because index 0 is "None". It is selected
      // only if it answered the probe.
      if (count == 1 &&
        this.SimpleArray[1].IsPresent)
      {
        this.SelectedDevice.Value = this.SimpleArray[1];
      }
      else
      {
        // Otherwise the old selection is matched by serial and name, so it points at the fresh
        // list entry. With no match it falls back to "None".
        IDevice selected = this.SelectedDevice.Value;
        int c = this.Count;
        bool isThere = false;
        for (int i = 0; i < c; i++)
        {
          if (this.SimpleArray[i].IsTheSameAs(selected.Serial, selected.Name))
          {
            isThere = true;
            this.SelectedDevice.Value = this.SimpleArray[i];
            break;
          }
        }
        if (!isThere)
        {
          this.SelectedDevice.Value = this.SimpleArray[0];
        }
      }
      this.FireUpdated();
    }

    private void OnConnect()
    {
      // The choice is recorded even when it is "None" or absent.
      this.savedDevice.SetFrom(this.SelectedDevice.Value);

      if (this.emptyDevice.IsTheSameAs(this.SelectedDevice.Value))
      {
        return;
      }
      if (!this.SelectedDevice.Value.IsPresent)
      {
        return;
      }

      uint handle = this.dll.CreateHandle();
      string[] serials = Enumerable.Repeat("                ", 16).ToArray();
      this.dll.AvailableCameras(handle, ref serials, 16);

      // A fresh scan checks that the camera is still attached. On a failed connect the handle is
      // released. On success it passes to the new DORVILIACamera.
      if (serials.Contains(this.SelectedDevice.Value.Serial))
      {
        this.dll.SetSerialNumber(handle, this.SelectedDevice.Value.Serial, 16);
        if (!this.dll.Connect(handle))
        {
          this.dll.ReleaseHandle(handle);
          return;
        }

        this.camera.Set(new DORVILIACamera(this.timing, handle, this.dll));
      }
      else
      {
        this.dll.Disconnect(handle);
        this.dll.ReleaseHandle(handle);
      }
    }
    private void OnDisconnect()
    {
      this.camera.Disconnect();
      this.camera.Clear();
    }
    private void OnConnectOnChange()
    {
      this.OnDisconnect();
      this.OnConnect();
    }
    /// <summary>
    /// Connect Toggle
    /// </summary>
    public ISmartToggle ConnectDisconnectToggle { get; private set; }
    /// <summary>
    /// Selected device.
    /// </summary>
    public ISetableSmartHandler<IDevice> SelectedDevice { get; private set; }
    /// <summary>
    /// Current camera. Set when connected.
    /// </summary>
    public ICamera2 Camera { get { return this.camera; } }
    /// <summary>
    /// Not applicable for Ixsalin.
    /// </summary>
    public ISetableSmartHandler<bool> AllowMockGuider { get; private set; }
    /// <summary>
    /// Not applicable for Ixsalin.
    /// </summary>
    public ISetableSmartHandler<string> MockCameraImage { get; private set; }
  }
}
