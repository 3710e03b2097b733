using Ixsalin.Core;
using System;


namespace Ixsalin.Image
{
	/// <summary>
	/// True when the Artemis API and DLL report the same version.
	/// </summary>
	public static class ISimpleCameraConnectionExtender
	{
		public static bool VersionsMatch(this ISimpleCameraConnection connection)
		{
			return connection.APIVersion.Value == connection.DLLVersion.Value;
		}
	}

	/// <summary>
	/// Polls the Artemis library and keeps at most one camera connected, publishing its state
	/// through smart handlers.
	/// </summary>
	public class SimpleCameraConnection : StandardApp, ISimpleCameraConnection
	{
		protected SimpleCameraConnection(string name, IxsalinApplicationType appType, ITimingHelper timing, IArtemisDLL artemisDLL = null)
			: base(name, appType, timing, Company.Ixsalin)
		{
			this.artemisDLL = artemisDLL == null ? ArtemisDLL.Direct : artemisDLL;
			this.isConnected = new SmartHandler<bool>(false);
			this.cameraName = new SmartHandler<string>();
			this.serialNumber = new SmartHandler<string>();
			this.camera = new RealCameraHolder();
			this.cameraControl = new CameraControl(timing);
			this.coolingControl = new CoolingControl(timing, this.artemisDLL);
			this.refreshCount = 0;
			this.cameraHandle = IntPtr.Zero;
			this.APIVersion = new SmartHandlerHolder<int>(this.artemisDLL.APIVersion);
			this.DLLVersion = new SmartHandlerHolder<int>(this.artemisDLL.DLLVersion);

			// OnCycle runs repeatedly and does work only when the device count changes.
			this.AddRepeat(this.OnCycle, "SimpleCameraConnection-Cycle");
		}

		private void OnCycle()
		{
			int nmrDevice = this.artemisDLL.RefreshDevicesCount();
			if (this.refreshCount == nmrDevice)
			{
				return;
			}

			DebugReporter.WriteMessage("Refreshing Devices");

			this.refreshCount = nmrDevice;
			// If the current handle is still connected after a device change, the existing
			// connection is kept.
			if (this.cameraHandle != IntPtr.Zero)
			{
				if (this.artemisDLL.IsConnected(this.cameraHandle))
				{
					return;
				}
			}

			//something has happened, if we are connect then should lose connection, else may be laready lost it
			this.ClearCamera();

			// Scans device slots 0 to 15 and connects to the first camera that succeeds; a failed
			// one is cleared before trying the next.
			for (int i = 0; i < 16; ++i)
			{
				if (this.artemisDLL.DevicePresent(i) && this.artemisDLL.DeviceIsCamera(i))
				{
					string name;
					this.artemisDLL.DeviceName(i, out name);
					DebugReporter.WriteMessage(string.Format("Found Camera: {0}", name));

					if (this.TrySetCamera(i))
					{
						return;
					}

					DebugReporter.WriteMessage("Camera Failed!!");
					this.ClearCamera();
				}
			}
		}

		/// <summary>
		/// Any failure returns false and leaves cleanup to the caller; isConnected is set only
		/// after every step succeeds.
		/// </summary>
		private bool TrySetCamera(int i)
		{
			this.cameraHandle = this.artemisDLL.Connect(i);

			string name;
			if (!this.artemisDLL.CameraName(this.cameraHandle, out name))
			{
				return false;
			}

			string serial;
			if (!this.artemisDLL.CameraSerialString(this.cameraHandle, out serial))
			{
				return false;
			}

			Camera cam = new Camera(this.Timing, this.artemisDLL, i);

			this.camera.SetCamera(cam);
			this.cameraName.Value = name;
			this.serialNumber.Value = serial;

			// Subclasses may reject the camera here after name and serial are already published.
			if (!this.DoOnConnect(this.cameraHandle))
			{
				return false;
			}

			this.cameraControl.SetCamera(cam);
			this.coolingControl.SetHandle(this.cameraHandle);

			this.isConnected.Value = true;
			return true;
		}

		private void ClearCamera()
		{
			this.artemisDLL.Disconnect(this.cameraHandle);
			this.cameraHandle = IntPtr.Zero;
			this.isConnected.Value = false;
			this.cameraName.Value = "Not Connected";
			this.serialNumber.Value = string.Empty;
			this.camera.SetCamera(Ixsalin.Image.Camera.EmptyReal);
			this.cameraControl.SetCamera(Ixsalin.Image.Camera.EmptyReal);
			this.coolingControl.SetHandle(IntPtr.Zero);

			this.DoClearCamera();
		}

		protected void ReloadCameraDetails()
		{
			string name;
			if (this.artemisDLL.CameraName(this.CameraHandle, out name))
			{
				this.cameraName.Value = name;
			}

			string serial;
			if (this.artemisDLL.CameraSerialString(this.CameraHandle, out serial))
			{
				this.serialNumber.Value = serial;
			}
		}

		/// <summary>
		/// Blocks the calling thread: waits for the camera to go idle, exposes, then polls until
		/// ready; returns null on start failure, image failure or a null buffer.
		/// </summary>
		public IImage TakeQuickImage(TimeSpan exposureTime)
		{
			while (this.artemisDLL.CameraState(this.cameraHandle) != ArtemisCameraState.IDLE)
			{
				System.Threading.Thread.Sleep(1);
			}

			if (!this.artemisDLL.StartExposure(this.cameraHandle, exposureTime))
			{
				return null;
			}

			// Sleeping the full exposure first avoids polling the camera during the exposure
			// itself.
			System.Threading.Thread.Sleep(exposureTime);

			while (!this.artemisDLL.ImageReady(this.cameraHandle))
			{
				if (this.artemisDLL.ImageFailed(this.cameraHandle))
				{
					return null;
				}

				System.Threading.Thread.Sleep(1);
			}

			int x;
			int y;
			int w;
			int h;
			int bx;
			int by;
			this.artemisDLL.GetImageData(
				this.cameraHandle,
				out x,
				out y,
				out w,
				out h,
				out bx,
				out by);

			IntPtr ptr = this.artemisDLL.ImageBuffer(this.cameraHandle);

			if (Environment.Is64BitProcess)
			{
				if (ptr.ToInt64() == 0)
				{
					return null;
				}
			}
			else
			{
				if (ptr.ToInt32() == 0)
				{
					return null;
				}
			}

			// Copies w * h pixels out of the library buffer so the image does not depend on that
			// buffer afterwards.
			ushort[] pixels = PixelListHelper.MakeUShortCopy(ptr, w * h);

			return new MonoImage(
				new ImageDetails(
					x,
					y,
					w,
					h,
					bx,
					by,
					0.1,
					0.1,
					exposureTime,
					DateTime.Now,
					0,
					0,
					null,
					null,
					null,
					null,
					null),
				new PixelList(pixels, w, h),
				null);
		}

		/// <summary>
		/// Hook for subclasses; returning false makes the connection attempt fail.
		/// </summary>
		protected virtual bool DoOnConnect(IntPtr handle)
		{
			return true;
		}

		protected virtual void DoClearCamera()
		{
		}

		public ISmartHandler<int> APIVersion
		{
			get;
			private set;
		}

		public ISmartHandler<int> DLLVersion
		{
			get;
			private set;
		}

		public IRealCamera Camera
		{
			get
			{
				return this.camera;
			}
		}

		public ICameraControl CameraControl
		{
			get
			{
				return this.cameraControl;
			}
		}

		protected IntPtr CameraHandle
		{
			get
			{
				return this.cameraHandle;
			}
		}

		public ISmartHandler<bool> IsConnected
		{
			get
			{
				return this.isConnected;
			}
		}

		public ISmartHandler<string> CameraName
		{
			get
			{
				return this.cameraName;
			}
		}

		public ISmartHandler<string> SerialNumber
		{
			get
			{
				return this.serialNumber;
			}
		}

		public ICoolingControl CoolingControl
		{
			get
			{
				return this.coolingControl;
			}
		}

		private int refreshCount;
		private IntPtr cameraHandle;
		private RealCameraHolder camera;
		private CameraControl cameraControl;
		private CoolingControl coolingControl;
		private SmartHandler<bool> isConnected;
		private SmartHandler<string> cameraName;
		private SmartHandler<string> serialNumber;
		private IArtemisDLL artemisDLL;
	}
}
