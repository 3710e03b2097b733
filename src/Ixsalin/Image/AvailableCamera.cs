using System;

namespace Ixsalin.Image
{
	/// <summary>
	/// A representation of a camera that is available for a <see cref="ICameraList"/>
	/// </summary>
	public class AvailableCamera : IAvailableCamera
	{
		/// <summary>
		/// DeviceNumber is the scan index at the moment the list was built and may no longer point
		/// to this camera after devices change.
		/// </summary>
		public AvailableCamera (
			String serialNumber,
			String name,
			CameraType type,
			Int32 deviceNumber
		)
		{
			this.SerialNumber = serialNumber;
			this.Name = name;
			this.Type = type;
			this.DeviceNumber = deviceNumber;
		}

		public override String ToString()
		{
			return Name;
		}

		/// <summary>
		/// The serial number of the camera.
		/// </summary>
		public String SerialNumber { get; private set; }

		/// <summary>
		/// The name of the camera.
		/// </summary>
		public String Name { get; private set; }

		/// <summary>
		/// The type of camera.
		/// </summary>
		public CameraType Type { get; private set; }

		/// <summary>
		/// The number that identifies this camera through <see cref="IArtemisDLL"/>.
		/// </summary>
		public Int32 DeviceNumber { get; private set; }
	}
}
