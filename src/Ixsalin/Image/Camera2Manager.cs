/*
 * Keeps the camera list in step with the devices the DLL interface reports. A repeating task,
 * OnCycle, asks for the device count and returns at once while it matches the last value seen. On
 * a change, it drops cameras that are neither connecting nor still connected, probes device ids
 * from 0 upward to add new cameras the filter allows, and then fires one update.
 */
namespace Ixsalin.Image
{
	using System;
	using System.Linq;
	using Ixsalin.Core;

	public class Camera2Manager : ArrayBase<ICamera2, Camera2>, ICamera2Manager
	{
		private int refreshDeviceCount;

		private ICameraFilter cameraFilter;

		private string settingsDir;

		private ITestBench testBench;
		public Camera2Manager(ITimingHelper timing, string settingsDir, IArtemisDLL artemisDLL)
			: this(timing, settingsDir, CameraFilters.AcceptAll, artemisDLL)
		{ }

		public Camera2Manager(ITimingHelper timing, string settingsDir, ICameraFilter filter, IArtemisDLL artemisDLL)
			: base(timing)
		{
            this.settingsDir = settingsDir;
			this.cameraFilter = filter;
            this.artemisDLL = artemisDLL;
            // Starts at -1 so the first cycle always scans, unless the count returned is itself
            // -1.
            refreshDeviceCount = -1;
			AddRepeat(OnCycle, "Camera2Manager-Cycle");
		}
        private IArtemisDLL artemisDLL;

		protected override void DoShutdown()
		{
			foreach (Camera2 cam in this)
				cam.Shutdown();
		}

		private void OnCycle()
		{
			int deviceCount = artemisDLL.RefreshDevicesCount();
			if (refreshDeviceCount == deviceCount)
				return;
			refreshDeviceCount = deviceCount;
			DebugReporter.WriteMessage("CameraManager2::OnCyle - Updating!");

			//Remove bad cameras
			for (int i = Count - 1; i >= 0; i--)
			{
				// Walking backwards keeps RemoveAt from shifting cameras not yet checked. A camera
				// still in Connecting status is kept even if it would fail CheckConnected.
				var cam = this.SimpleArray[i];
				if ((cam.Status.Value != CameraStatus.Connecting) && (!cam.CheckConnected()))
				{
					cam.Shutdown();
					RemoveAt(i, false);
				}
			}

			//Next Add
			int id = -1;
			// The scan ends at the first id that is absent or not a camera. With devices at ids 0,
			// 1 and 2, ids 0 to 3 are checked and the loop breaks at 3. An exception for one id is
			// logged and the scan moves on to the next id.
			while (true)
			{
				id++;
				try
				{
					DebugReporter.WriteMessage(string.Format("{0}", id));
					if (!artemisDLL.DevicePresent(id) || !artemisDLL.DeviceIsCamera(id))
					{
						DebugReporter.WriteMessage(string.Format("{0}\tNot Present or Camera", id));
						break;
					}

					bool useConnect = false;

					int vid, pid;
					if (artemisDLL.DeviceGetVIDPID(id, out vid, out pid))
					{
						// A disallowed camera is skipped, so devices at higher ids are still
						// examined in this cycle.
						if (!cameraFilter.AllowCamera(IxsalinCameraTypeHelper.GetType(vid, pid)))
						{
							DebugReporter.WriteMessage(string.Format("{0}\tNot Allowed {1}", id, vid, pid));
							continue;
						}
					}
					else
					{
						// When the VID and PID cannot be read, the filter is not consulted and the
						// full Connect is used instead of QuickConnect.
						useConnect = true;
						DebugReporter.WriteMessage(string.Format("{0}\tCan't get VID and PID", id));
					}

					DebugReporter.WriteMessage(string.Format("Add Camera: {0}", id));
                    IntPtr handle = IntPtr.Zero;
					if (useConnect)
						handle = artemisDLL.Connect(id);
					else
						handle = artemisDLL.QuickConnect(id);
                    // A handle already held by a listed camera is skipped, so the same device is
                    // not added twice.
                    if (SimpleArray.FirstOrDefault(c=> c.Handle == handle) != null)
                    {
						Console.WriteLine(string.Format("{0}\tAlready in list", id));
						continue;
                    }
                    var cam = new Camera2(Timing, settingsDir, handle, artemisDLL);

					Console.WriteLine(string.Format("{0}\tAdded {1}", id, cam.Name.Value));
					Add(cam, false);
				}
				catch (Exception ex)
				{
					Console.WriteLine(string.Format("Error"));
					Console.WriteLine(ex.ToString());
				}
			}

			FireUpdated();
		}

		public void SetTestBench(ITestBench testBench) { this.testBench = testBench; }

		public ICamera2 EmptyCam { get { return Camera2s.Empty; } }
	}
}
