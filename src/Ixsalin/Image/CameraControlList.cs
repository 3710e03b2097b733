/*
 * Creates camera controls, keeps plain and real ones in separate dictionaries keyed by control ID,
 * and assigns cameras to them by serial number through the camera list manager. When the manager
 * reports a change in available cameras, each plain control whose camera serial is no longer
 * listed is switched to the manager's None camera. Shutdown unsubscribes from the manager and
 * shuts down the plain controls.
 */
using System.Collections.Generic;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraControlList : BaseListener, ICameraControlListManager
	{
		ITimingHelper timing;
		ICameraListManager cameraList;
		Dictionary<int, ICameraControl> controls;
		Dictionary<int, IRealCameraControl> realControls;

		public CameraControlList(ITimingHelper timing, ICameraListManager cameraList)
		{
			this.timing = timing;
			this.cameraList = cameraList;
			this.controls = new Dictionary<int, ICameraControl>();
			this.realControls = new Dictionary<int, IRealCameraControl>();
			cameraList.AvailableCamerasChanged += OnAvailableCamerasChanged;
		}

		#region BaseListener
		protected override void DoShutdown()
		{
			cameraList.AvailableCamerasChanged -= OnAvailableCamerasChanged;

			foreach (var control in this.controls.Values)
				control.Shutdown();
		}
		#endregion

		private void OnAvailableCamerasChanged()
		{
			foreach (var control in this.controls.Values)
			{
				// Real controls are not checked here; only the plain dictionary is scanned.
				if (cameraList.AvailableCameras.FirstOrDefault(a => a.SerialNumber == control.CameraSerialNumber.Value) == null)
					SetCamera(control, cameraList.None.SerialNumber);
			}
		}

		public ICameraControl CreateCameraControl()
		{
			ICameraControl control = new CameraControl(timing);
			controls.Add(control.ID, control);
			return control;
		}

		public IRealCameraControl CreateRealCameraControl()
		{
			var control = new RealCameraControl(timing);
			realControls.Add(control.ID, control);
			return control;
		}

		public bool RemoveCameraControl(ICameraControl control)
		{
			// The match is by ID, so another object with the same ID also counts as registered.
			var existing = this.controls.Values.FirstOrDefault(c => c.ID == control.ID);
			if (existing == null)
				return false;
			existing.Shutdown();
			return controls.Remove(control.ID);
		}

		public bool SetCamera(ICameraControl control, string serialNumber)
		{
			var existing = control.Camera.Value;
			// Asking for the camera the control already has succeeds without touching the camera
			// list.
			if (existing != null && existing.SerialNumber == serialNumber)
				return true;

			var currentControl = this.controls.Values.FirstOrDefault(c => c.ID == control.ID);

			if (currentControl == null)
				return false;

			// The old camera is released in the manager before the new one is created for the same
			// control.
			cameraList.RemoveCamera(currentControl.CameraSerialNumber.Value);
			var camera = cameraList.CreateCamera(serialNumber);
            currentControl.SetCamera(camera);
			return true;
		}

		public bool SetRealCamera(IRealCameraControl control, string serialNumber)
		{
			var existing = control.Camera.Value;
			if (existing != null && existing.SerialNumber == serialNumber)
				return true;

			var currentControl = this.realControls.Values.FirstOrDefault(c => c.ID == control.ID);
			if (currentControl == null)
				return false;
			var cam = currentControl.Camera.Value;

			// Unlike SetCamera, the old serial is read from the camera itself and skipped when
			// there is none.
			if(cam != null)
				cameraList.RemoveCamera(cam.SerialNumber);
			var camera = cameraList.CreateRealCamera(serialNumber);
			currentControl.SetCamera(camera);
			return true;
		}
	}
}
