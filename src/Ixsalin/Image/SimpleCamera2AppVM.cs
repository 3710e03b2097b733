/*
 * View model that exposes the active camera's connection state, name and serial number, and raises
 * property changes when the camera's status, name or serial handlers change.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SimpleCamera2AppVM : Ixsalin.Core.VM.StandardAppVM
	{
		public SimpleCamera2AppVM(ITimingHelper timingHelper, ISimpleCameraApp app)
			: base(timingHelper, app)
		{
			this.app = app;

			ICamera2 cam = app.ActiveCamera;
			// Status is registered twice because both CameraConnected and ConnectedText are
			// derived from it.
			this.AddFireChange(cam.Connection.Status, () => this.CameraConnected);
			this.AddFireChange(cam.Connection.Status, () => this.ConnectedText);
			this.AddFireChange(cam.Name, () => this.CameraName);
			this.AddFireChange(cam.SerialNumber, () => this.CameraSerial);
		}

		public bool CameraConnected
		{
			get
			{
				return this.app.ActiveCamera.Connection.IsConnected();
			}
		}

		public string ConnectedText
		{
			get
			{
				// The text is worked out from IsConnected on each read; nothing is cached.
				if (this.app.ActiveCamera.Connection.IsConnected())
				{
					return "Connected";
				}

				return "Not Connected";
			}
		}

		public string CameraName
		{
			get
			{
				return this.app.ActiveCamera.Name.Value;
			}
		}

		public string CameraSerial
		{
			get
			{
				return this.app.ActiveCamera.SerialNumber.Value;
			}
		}

		private ISimpleCameraApp app;
	}
}
