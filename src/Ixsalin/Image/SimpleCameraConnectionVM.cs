/*
 * View model that mirrors an ISimpleCameraConnection: the connected flag, the status text, the
 * name and the serial, with property changes raised by name when the matching handlers change.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SimpleCameraConnectionVM : VMBaseCore
	{
		public SimpleCameraConnectionVM(ITimingHelper timingHelper, ISimpleCameraConnection cameraConnection)
			: base(timingHelper)
		{
			this.cameraConnection = cameraConnection;

			// IsConnected is registered twice because both CameraConnected and ConnectedText are
			// derived from it; each string must match its property name exactly.
			this.AddFireChange(cameraConnection.IsConnected, "CameraConnected");
			this.AddFireChange(cameraConnection.IsConnected, "ConnectedText");
			this.AddFireChange(cameraConnection.CameraName, "CameraName");
			this.AddFireChange(cameraConnection.SerialNumber, "CameraSerial");
		}

		public bool CameraConnected
		{
			get
			{
				return this.cameraConnection.IsConnected.Value;
			}
		}

		public string ConnectedText
		{
			get
			{
				if (this.cameraConnection.IsConnected.Value)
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
				return this.cameraConnection.CameraName.Value;
			}
		}

		public string CameraSerial
		{
			get
			{
				return this.cameraConnection.SerialNumber.Value;
			}
		}

		private ISimpleCameraConnection cameraConnection;
	}
}
