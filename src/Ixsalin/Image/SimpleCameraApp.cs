/*
 * Keeps one Camera2Holder as the active camera and changes what it wraps: a camera from
 * Camera2Manager, the DORVILIA manager's camera when that library loads, or the demo camera.
 * Manager updates pick a camera only while the holder is not connected, so a live connection is
 * not replaced by them. SetToDemoCam records the previous name and serial so that
 * RevertFromDemoCam can find that camera again; otherwise it falls back to the first managed
 * camera or an empty holder. ActiveCameraDetails is set or cleared together with every change to
 * the holder.
 */
using Ixsalin.Core;
using System;
using System.Linq;

using Ixsalin.Core.Collections;
using Ixsalin.Core.Framework;
using System.IO;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
	/// <summary>
	/// Owns the active camera holder and switches it between Artemis cameras, DORVILIA cameras and the
	/// demo camera.
	/// </summary>
	public class SimpleCameraApp : StandardApp, ISimpleCameraApp
	{
		private Camera2Holder camera;
		private Camera2Manager cameraManager;
		private DORVILIADeviceManagerCamera dorviliaCameraManager;
		/// <summary>
		/// True while the holder wraps demoCam; it makes repeated calls to SetToDemoCam or
		/// RevertFromDemoCam do nothing.
		/// </summary>
		private bool isDemoCam;

		private DemoCam2 demoCam;

		/// <summary>
		/// The name and serial active before the switch to the demo camera, used to find that
		/// camera on revert; both stay empty until the first switch.
		/// </summary>
		private string preDemoName;
		private string preDemoSerial;

		private SmartHandler<ICameraDetails2> activeCameraDetails;
		/// <summary>
		/// Wraps cameraManager, so the same list is exposed as details through AvailableCameras and
		/// as cameras through RawCameras.
		/// </summary>
		private SimpleArrayHolder<ICameraDetails2, ICamera2> availableCameras;

		public SimpleCameraApp(
			string appName, 
			IxsalinApplicationType appType, 
			ITimingHelper timing,
			IArtemisDLL artemisDLL = null, 
			IQSIDLL dorviliaDLL = null)
			: this(appName, appType, timing, CameraFilters.AcceptAll, artemisDLL, dorviliaDLL)
		{
		}

		public SimpleCameraApp(
			string appName, 
			IxsalinApplicationType appType, 
			ITimingHelper timing, 
			ICameraFilter cameraFilter,
			IArtemisDLL artemisDLL = null,
			IQSIDLL dorviliaDLL = null)
			: base(appName, appType, timing, Company.Ixsalin)
		{
			// Null DLL arguments fall back to the Direct instances, so callers may pass
			// substitutes or nothing.
			if (artemisDLL == null)
			{
				artemisDLL = ArtemisDLL.Direct;
			}

			if (dorviliaDLL == null)
			{
				dorviliaDLL = QSIDLL.Direct;
			}

			// DORVILIA support is probed by creating and releasing a handle; a missing native library
			// only disables the DORVILIA manager instead of failing startup.
			bool dorviliaPresent = true;
			try
			{
				uint handle = dorviliaDLL.CreateHandle();
				dorviliaDLL.ReleaseHandle(handle);
			}
			catch (DllNotFoundException)
			{
				dorviliaPresent = false;
			}

			this.AddChild<IArtemisDLL>(artemisDLL);
			this.IsConnectedToService = artemisDLL.IsConnectedToService;

			// Registers the image performance sections, including the FireImage section used to
			// time star extraction.
			Performance.App.AddSections<IxsalinImagePerformanceSections>();

			this.camera = new Camera2Holder();
			this.cameraManager = this.AddChild<Camera2Manager>(new Camera2Manager(timing, Path.Combine(this.SettingsDir, "Cameras"), cameraFilter, artemisDLL));

			this.isDemoCam = false;
			this.demoCam = new DemoCam2(timing, this.MemoryMappedFileFactory);
			this.preDemoName = string.Empty;
			this.preDemoSerial = string.Empty;

			this.activeCameraDetails = new SmartHandler<ICameraDetails2>();
			this.availableCameras = new SimpleArrayHolder<ICameraDetails2, ICamera2>(this.cameraManager);
			this.APIVersion = new SmartHandlerHolder<int>(artemisDLL.APIVersion);
			this.DLLVersion = new SmartHandlerHolder<int>(artemisDLL.DLLVersion);

			// Routes updates from cameraManager to OnCameraManagerUpdated.
			this.AddListen(this.cameraManager, this.OnCameraManagerUpdated, true);

			// The DORVILIA listener is added only when the library loaded, so dorviliaCameraManager is null
			// otherwise.
			if (dorviliaPresent)
			{
				this.dorviliaCameraManager = this.AddChild(new DORVILIADeviceManagerCamera(
					timing, 
					Path.Combine(this.SettingsDir, "Cameras"), 
					dorviliaDLL));

				
				this.AddListen(this.dorviliaCameraManager, this.OnDORVILIACameraManagerUpdated, true);
			}
		}

		public void SetCamera(ICameraDetails2 details)
		{
			// Choosing the camera that is already active returns at once, so an exposure in
			// progress is not stopped.
			if (this.camera.IsTheSameAs(details))
			{
				return;
			}

			// Only cameras in availableCameras can be chosen; details that match none leave the
			// active camera unchanged.
			foreach (ICamera2 cam in this.availableCameras)
			{
				if (cam.IsTheSameAs(details))
				{
					// The running exposure is stopped before the holder is switched to the new
					// camera.
					this.camera.StopExposure();
					this.camera.Set(cam);
					this.activeCameraDetails.SetValue(cam);
					return;
				}
			}
		}

		public void SetToDemoCam()
		{
			if (this.isDemoCam)
			{
				return;
			}

			// The exposure is stopped, and the current name and serial are read, before the holder
			// is switched to the demo camera.
			this.camera.StopExposure();
			this.preDemoName = this.camera.Name.Value;
			this.preDemoSerial = this.camera.SerialNumber.Value;
			this.demoCam.IsOn.Value = true;
			this.camera.Set(this.demoCam);
			this.activeCameraDetails.SetValue(this.demoCam);

			this.isDemoCam = true;
		}

		public void RevertFromDemoCam()
		{
			if (!this.isDemoCam)
			{
				return;
			}

			this.demoCam.IsOn.Value = false;
			// Both name and serial must match. Example: if nothing matches and the manager lists
			// two cameras, the first becomes active; with none, the holder and details are
			// cleared.
			ICamera2 cam = 
				this.cameraManager.FirstOrDefault(c => c.Name.Value == this.preDemoName && c.SerialNumber.Value == this.preDemoSerial);

			if (cam != null)
			{
				this.camera.Set(cam);
				this.activeCameraDetails.SetValue(cam);
			}
			else
			{
				if (this.cameraManager.Count > 0)
				{
					this.camera.Set(this.cameraManager[0]);
					this.activeCameraDetails.SetValue(this.camera);
				}
				else
				{
					this.camera.Clear();
					this.activeCameraDetails.ClearValue();
				}
			}

			this.isDemoCam = false;
		}

		/// <summary>
		/// The trigger goes to both demoCam and the holder, so it applies to whichever camera is
		/// active.
		/// </summary>
		protected void SetImageTrigger(IImageTrigger trigger)
		{
			this.demoCam.SetImageTrigger(trigger);
			this.camera.SetImageTrigger(trigger);
		}

		protected void SetTestBench(ITestBench testBench)
		{
			this.cameraManager.SetTestBench(testBench);
		}

		private void OnCameraManagerUpdated()
		{
			if (this.camera.Connection.IsConnected())
			{
				return;
			}

			// Example: with nothing connected and three managed cameras, the first becomes active;
			// with zero cameras, the holder and details are cleared.
			if (this.cameraManager.Count == 0)
			{
				this.camera.Clear();
				this.activeCameraDetails.ClearValue();
				return;
			}

			this.camera.Set(this.cameraManager[0]);
			this.activeCameraDetails.SetValue(this.camera);
		}

		private void OnDORVILIACameraManagerUpdated()
		{
			if (this.camera.Connection.IsConnected())
			{
				return;
			}

			// A DORVILIA camera is used only when one is present and a device with a serial is
			// selected.
			if (this.dorviliaCameraManager.Count == 0 ||
				string.IsNullOrEmpty(this.dorviliaCameraManager.SelectedDevice.Value.Serial))
			{
				// Falls back to the standard manager's choice, so a DORVILIA update with nothing
				// selected can still pick or clear a managed camera.
				this.OnCameraManagerUpdated();
				return;
			}


			// The DORVILIA manager is switched on before its camera is put in the holder.
			this.dorviliaCameraManager.ConnectDisconnectToggle.DoOn();
			this.camera.Set(this.dorviliaCameraManager.Camera);
			this.activeCameraDetails.SetValue(this.camera);
		}

		/// <summary>
		/// Taken from artemisDLL in the constructor.
		/// </summary>
		public ISmartHandler<bool> IsConnectedToService
		{
			get;
			private set;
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

		public IDemoCam2 DemoCam
		{
			get
			{
				return this.demoCam;
			}
		}

		/// <summary>
		/// Always the same holder object; only the camera it wraps changes, so a stored reference
		/// to ActiveCamera stays valid across switches.
		/// </summary>
		public ICamera2 ActiveCamera
		{
			get
			{
				return this.camera;
			}
		}

		public IArray<ICameraDetails2> AvailableCameras
		{
			get
			{
				return this.availableCameras;
			}
		}

		public ISmartHandler<ICameraDetails2> ActiveCameraDetails
		{
			get
			{
				return this.activeCameraDetails;
			}
		}

		/// <summary>
		/// The ICamera2 list behind AvailableCameras.
		/// </summary>
		public IArray<ICamera2> RawCameras
		{
			get
			{
				return this.availableCameras.Raw;
			}
		}
	}
}
