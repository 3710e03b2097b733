/*
 * Keeps the list of selectable cameras and hands out shared camera instances by serial number. A
 * repeating timer task polls the DLL's device count and rebuilds the list when it changes. The
 * list begins with the empty camera and ends with the demo camera, with allowed real cameras
 * between them, and AvailableCamerasChanged fires only when the serial sequence differs.
 * CreateCamera and CreateRealCamera either reuse an existing instance by adding a reference or
 * build and connect a new one, and RemoveCamera drops a reference and shuts the camera down when
 * none remain.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// A class that generates camera lists for camera choice.
	/// </summary>
	public class CameraList : BaseTimeListener, ICameraListManager, ICameraList
	{
		public CameraList (ITimingHelper timing, Boolean infinityOnly, IArtemisDLL artemisDLL = null)
			: base(timing)
		{
			// Falls back to ArtemisDLL.Direct when no DLL is injected.
			this.artemisDLL = (artemisDLL == null) ? Ixsalin.Core.ArtemisDLL.Direct : artemisDLL;
			this.infinityOnly = infinityOnly;

			// Restricting the list to Infinity-class devices also turns off the 4-series models.
			if (infinityOnly) {
				this.allow4Series = false;
			}

			this.emptyCam = new EmptyCamera ();
			this.demoCam = new DemoCam (timing);
			this.availableCameras = new SimpleArray<IAvailableCamera> ();
			this.counters = new Dictionary<String, CameraCounter> ();

			this.AddRepeat (Cycle, "CameraList");
			// Builds the list at once instead of waiting for the first Cycle.
			RefreshList ();
		}



		protected override void DoShutdown ()
		{
			foreach (var item in counters) {
				item.Value.Shutdown ();
			}

			counters.Clear ();
		}

		private void Cycle ()
		{
			// Only a change in the device count triggers a rebuild.
			var deviceCount = artemisDLL.RefreshDevicesCount ();
			if (artemisDeviceCount != deviceCount) {
				artemisDeviceCount = deviceCount;
				RefreshList ();
			}
		}

		public void RefreshList ()
		{

			var available = new SimpleArray<IAvailableCamera> ();
			available.Add (emptyCam);

			var finished = false;
			// Device indices are probed from 0 upward, and the first index that is not present
			// ends the scan. Example: device 0 is a camera named Infinity with serial A, device 1
			// is not a camera and device 2 is absent, which gives [empty, A, demo].
			var iDevice = -1;
			while (!finished) {

				iDevice++;
				if (!artemisDLL.DevicePresent (iDevice)) {
					finished = true;
					break;
				}

				if (!artemisDLL.DeviceIsCamera(iDevice)) {
					continue;
				}

				string name;
				// A failed name or serial read ends the scan but keeps the cameras found so far.
				if (!artemisDLL.DeviceName (iDevice, out name)) {
					finished = true;
					break;
				}

				if (!CameraIsAllowed (name)) {
					continue;
				}

				string serial;
				if (!artemisDLL.DeviceSerial (iDevice, out serial)) {
					finished = true;
					break;
				}

				available.Add (new AvailableCamera (serial, name, CameraType.Real, iDevice));
			}

			available.Add (demoCam);

			// Lists are compared by serial number in order, and equal lists leave availableCameras
			// and listeners untouched.
			if (availableCameras.Count == available.Count) {
				var same = true;
				for (int i = 0, n = availableCameras.Count; i < n; i++) {
					if (availableCameras [i].SerialNumber != available [i].SerialNumber) {
						same = false;
						break;
					}
				}
				if (same) {
					return;
				}
			}

			availableCameras.Clear ();
			availableCameras.AddRange (available);
			FireAvailableCamerasChanged ();
		}

		private Boolean CameraIsAllowed(String name)
		{
			if (!infinityOnly) {
				return true;
			}

			if (allow4Series) {
				// These substring checks are case-sensitive ordinal matches.
				if (name.Contains ("414ex")) {
					return true;
				}
				if (name.Contains ("428ex")) {
					return true;
				}
				if (name.Contains ("460ex")) {
					return true;
				}
				if (name.Contains ("4120ex")) {
					return true;
				}
			}

			if (name.Contains ("Infinity")) {
				return true;
			}
			if (name.Contains ("Ixsalin Horizon")) {
				return true;
			}

			return false;
		}

		public IControlableCamera CreateCamera(String serialNumber)
		{
			CameraCounter counter;
			// A second call for the same serial returns the same object, and its count becomes 2.
			if (counters.TryGetValue (serialNumber, out counter)) {
				counter.AddReference ();
				return counter.Camera;
			}

			// find the camera
			var camera = availableCameras.FirstOrDefault (c => c.SerialNumber == serialNumber);
			// Unknown serials get Camera.Empty without being registered, so RemoveCamera later
			// returns false for them.
			if (camera == null) {
				return Image.Camera.Empty;
			}

			var newCamera = CreateCamera (camera.Type, camera.DeviceNumber);
			counters.Add (camera.SerialNumber, new CameraCounter (newCamera));

			return newCamera;
		}

		public IRealCamera CreateRealCamera(String serialNumber)
		{
			CameraCounter counter;
			if (counters.TryGetValue (serialNumber, out counter)) {
				counter.AddReference ();
				// If the serial was first registered through CreateCamera as a non-real camera,
				// the as-cast yields null.
				return counter.Camera as IRealCamera;
			}

			var camera = availableCameras.FirstOrDefault (c => c.SerialNumber == serialNumber && c.Type == CameraType.Real);
			if (camera == null){
				return Image.Camera.EmptyReal;
			}

			var newCamera = new Camera(Timing, artemisDLL, camera.DeviceNumber);
			counters.Add (camera.SerialNumber, new CameraCounter (newCamera));

			return newCamera;
		}

		private IManagableCamera CreateCamera(CameraType type, Int32 deviceNumber)
		{
			switch (type)
			{
			case CameraType.Real:
				return new Camera (Timing, artemisDLL, deviceNumber);
			case CameraType.Demo:
				// The demo camera is one shared object, not a new instance.
				return demoCam;
			case CameraType.None:
				return Image.Camera.Empty;
			default:
				throw new NotImplementedException ("This type of camera hasn't been implemented yet!");
			}
		}

		public Boolean RemoveCamera(String serialNumber)
		{
			if (serialNumber == null) {
				return false;
			}

			CameraCounter counter;
			if (!counters.TryGetValue (serialNumber, out counter)) {
				return false;
			}

			// Returns true while references remain. At zero the counter has already shut the
			// camera down, and the entry is dropped.
			if (!counter.RemoveReference ()) {
				return true;
			}

			counters.Remove (serialNumber);
			return true;
		}

		public void SetColourMode(String serialNumber, CameraColourMode mode)
		{
			CameraCounter counter;
			if (!counters.TryGetValue (serialNumber, out counter)) {
				// Serials with no created camera are ignored.
				return;
			}

			counter.Camera.SetColourMode (mode);
		}

		public event SimpleHandler AvailableCamerasChanged;
		private void FireAvailableCamerasChanged()
		{
			Tools.FireHandler (AvailableCamerasChanged);
		}

		public IAvailableCamera None
		{
			get { return emptyCam; }
		}

		public IDemoCamEditor DemoCam
		{
			get { return demoCam; }
		}

		IAvailableCamera ICameraList.DemoCam
		{
			get { return demoCam; }
		}

		public IArray<IAvailableCamera> AvailableCameras
		{
			get { return availableCameras; }
		}

		private IArtemisDLL artemisDLL;
		private Boolean infinityOnly;
		private Boolean allow4Series;
		private Int32 artemisDeviceCount;
		private EmptyCamera emptyCam;
		private DemoCam demoCam;
		private SimpleArray<IAvailableCamera> availableCameras;
		private Dictionary<String, CameraCounter> counters;

		/// <summary>
		/// Reference count for one created camera. Construction connects the camera and sets the
		/// count to 1.
		/// </summary>
		private class CameraCounter
		{
			private Int32 count;
			private IManagableCamera camera;

			public CameraCounter(IManagableCamera camera)
			{
				this.camera = camera;
				camera.Connect ();
				count = 1;
			}

			public void Shutdown()
			{
				camera.Disconnect ();
				camera.Shutdown ();
			}

			public void Reconnect()
			{
				camera.Reconnect ();
			}

			public void AddReference()
			{
				// Connect runs again only when the count climbs from zero to one.
				if (++count == 1) {
					camera.Connect ();
				}
			}

			public Boolean RemoveReference()
			{
				// At zero the camera is disconnected and shut down.
				if (--count > 0) {
					return false;
				}

				Shutdown ();
				return true;
			}

			public IManagableCamera Camera{ get { return camera; } }
		}
	}





}
