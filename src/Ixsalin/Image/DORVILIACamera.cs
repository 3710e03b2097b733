/*
 * Drives a camera through an IQSIDLL handle using a polled state machine. The constructor builds
 * the sub-controls, attempts a connection and registers OnCycle as a repeated action. OnCycle acts
 * on status: Connecting retries RefreshConnected, WaitingToStartExposure starts an exposure once
 * the camera is idle, and the remaining active states wait out the exposure, poll for readiness
 * and read the image out. The startStopImage toggle maps on to StartImage, which only sets status
 * so the next cycle calls DoStartImage, and off to StopImage. Disconnect zeroes the handle, which
 * stops later connection attempts.
 */
using System;
using System.Text;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image {
	public class DORVILIACamera : Camera2Base, ICamera2, ICameraDetails2, IExposureParams2 {
		uint handle;
		readonly ITimingHelper timing;
		readonly IQSIDLL dll;

		readonly ThreadSafeSmartToggle startStopImage;

		readonly ExposureParams2 currentImageParams;

		readonly SmartHandler<bool> hasFastMode;

		readonly DORVILIACameraGain cameraGain;
		readonly DORVILIACameraSpecificOptions cameraSpecificOptions;
		readonly DORVILIACoolingControl coolingControl;
		readonly DORVILIADarkModeControl darkModeControl;
		readonly DORVILIAInternalFilterWheel filterWheel;
		readonly DORVILIAGuiderControl guiderControl;
		readonly DORVILIACameraShutterControl shutterControl;
		readonly WindowHeaterEmpty windowHeater;
		readonly CameraColumnRepairEmpty columnRepair;
		readonly EEPDeviceEmpty eepDevice;
		readonly FirmwareUploaderEmpty firmwareUploader;
		readonly CameraHotPixelsEmpty hotPixels;
		readonly OverlappedExposureControlEmpty overlappedExposureControl;
		readonly PrechargeMonitorEmpty prechargeMonitor;
		readonly PreviewControlEmpty previewModeControl;

		/// <summary>
		/// status is set to Connecting before RefreshConnected, so a failed first attempt is
		/// retried by OnCycle on later cycles.
		/// </summary>
		public DORVILIACamera(ITimingHelper timing, uint handle, IQSIDLL dll)
			: base(timing) {
			this.handle = handle;
			this.timing = timing;
			this.dll = dll;

			bool hm;
			// Seeds the fast-mode flag before the connection is confirmed. RefreshConnected
			// queries it again once connected.
			dll.GetCanSetReadoutSpeed(handle, out hm);
			hasFastMode = new SmartHandler<bool>(hm);

			startStopImage = new ThreadSafeSmartToggle(
				timing,
				new Action(StartImage), "Start Image",
				new Action(StopImage), "Stop Image");

			currentImageParams = new ExposureParams2();

			cameraGain = new DORVILIACameraGain(dll);
			columnRepair = new CameraColumnRepairEmpty();
			cameraSpecificOptions = new DORVILIACameraSpecificOptions(dll);
			coolingControl = AddChild<DORVILIACoolingControl>(new DORVILIACoolingControl(timing, dll));
			darkModeControl = new DORVILIADarkModeControl(dll);
			eepDevice = new EEPDeviceEmpty();
			filterWheel = AddChild<DORVILIAInternalFilterWheel>(new DORVILIAInternalFilterWheel(timing, dll));
			firmwareUploader = new FirmwareUploaderEmpty();
			guiderControl = new DORVILIAGuiderControl(dll);
			hotPixels = new CameraHotPixelsEmpty();
			overlappedExposureControl = new OverlappedExposureControlEmpty();
			prechargeMonitor = new PrechargeMonitorEmpty();
			previewModeControl = new PreviewControlEmpty();
			shutterControl = new DORVILIACameraShutterControl(dll);
			windowHeater = new WindowHeaterEmpty();

			name.Value = "Connecting";
			status.Value = CameraStatus.Connecting;
			RefreshConnected();
			// OnCycle performs all exposure progress and readout. Toggling the exposure only
			// changes status for it to act on.
			AddRepeat(new Action(OnCycle), "DORVILIACamera-Cycle");
		}

		unsafe void OnCycle() {
			switch (status.Value) {
				// These states need no polling.
				case CameraStatus.NotConnected:
				case CameraStatus.ConnectFailed:
				case CameraStatus.Standby:
					return;
				case CameraStatus.Connecting:
					RefreshConnected();
					break;
				case CameraStatus.WaitingToStartExposure:
					App.Start(IxsalinImagePerformanceSections.WaitingForStartExposure);

					// An attached external trigger that is not ready postpones the start to a
					// later cycle.
					if (externalTrigger != null && !externalTrigger.CanTakeImage.Value) {
						return;
					}

					Ixsalin.Core.DORVILIA.DORVILIA_CameraState state;
					dll.GetCameraState(handle, out state);
					// Exposure starts only when the device reports idle. Otherwise status stays
					// WaitingToStartExposure and the check repeats next cycle.
					if (state == Core.DORVILIA.DORVILIA_CameraState.DORVILIA_CAMERA_IDLE) {
						DebugReporter.WriteMessage("Take Image!!");
						DoStartImage();
					}
					else {
						DebugReporter.WriteMessage("");
					}
					App.Stop(IxsalinImagePerformanceSections.WaitingForStartExposure);
					break;
				default:
					// Covers TakingImage, DownloadingImage and any other active status. The device
					// is not asked for readiness until exposureEndTime, which DoStartImage
					// computes, has passed.
					if (timing.GetTime() < exposureEndTime.Value) {
						DebugReporter.WriteMessage("Exposing!!");
						return;
					}

					bool ready;
					dll.GetImageReady(handle, out ready);

					if (ready == false) {
						DebugReporter.WriteMessage("Image Not Ready!!");
						DORVILIA_CameraState state2;
						dll.GetCameraState(handle, out state2);
						// A device that is still downloading only changes the reported status. The
						// next cycle polls again.
						if (state2 == Ixsalin.Core.DORVILIA.DORVILIA_CameraState.DORVILIA_CAMERA_DOWNLOADING) {
							DebugReporter.WriteMessage("Downloading!!");
							status.Value = CameraStatus.DownloadingImage;
						}
						return;
					}
					DebugReporter.WriteMessage("Image Ready!!");

					status.Value = CameraStatus.DownloadingImage;

					int x;
					int y;
					int nx;
					int ny;
					int xBin;
					int yBin;
					double xPixelMicrons = 0;
					double yPixelMicrons = 0;
					int filterPosition;
					double ccdTemp = 0;
					double stemp;

					dll.GetImageStartX(handle, out x);
					dll.GetImageStartY(handle, out y);
					dll.GetImageNumX(handle, out nx);
					dll.GetImageNumY(handle, out ny);
					dll.GetBinX(handle, out xBin);
					dll.GetBinY(handle, out yBin);
					dll.GetPixelSizeX(handle, ref xPixelMicrons);
					dll.GetPixelSizeY(handle, ref yPixelMicrons);

					dll.GetFilterWheelPosition(handle, out filterPosition);
					dll.GetCCDTemperature(handle, ref ccdTemp);
					dll.GetCCDTemperatureSetpoint(handle, out stemp);

					// Fills a supplied pixel list when there is one, preferring imagePixelList
					// over cameraPixelList, and otherwise allocates a new list. SetPixels then
					// sizes it to the readout area.
					IPixelListEditor pixelList = null;
					if (imagePixelList != null) {
						pixelList = imagePixelList;
					}
					else if (cameraPixelList != null) {
						pixelList = cameraPixelList;
					}
					else {
						pixelList = new PixelList(nx, ny);
					}
					pixelList.SetPixels(nx, ny);

					using (var p = pixelList.CreatePixelPointer())
						dll.ReadImage(handle, p.Pointer, nx * ny);

					// The observation time is taken at readout, not at exposure start. The Bayer
					// offsets are 0, and the filter position is stored as a ushort.
					var imageDetails = new ImageDetails(
									x,
									y,
									nx,
									ny,
									xBin,
									yBin,
									xPixelMicrons,
									yPixelMicrons,
									ExposureTime.Value.Value,
									timing.GetTime(),
									0,
									0,
									null,//gain
									null,//offset
									(ushort)filterPosition,
									stemp,
									ccdTemp
									);
					var binningInfo = BinningInfo.Standard;

					FireImageGenerated(RawImage.CreateMono(imageDetails, pixelList, binningInfo, null));

					// SingleImage returns to Standby and switches the toggle off. LiveStream goes
					// back to WaitingToStartExposure, so the next cycle starts another exposure.
					switch (exposureMode.Value) {
						case CameraExposureMode.SingleImage:
							status.Value = CameraStatus.Standby;
							startStopImage.SetIsOn(false);
							break;
						case CameraExposureMode.LiveStream:
							status.Value = CameraStatus.WaitingToStartExposure;
							break;
					}

					break;
			}
		}

		/// <summary>
		/// Returns early without a handle or when already connected, so repeated calls from OnCycle
		/// are cheap. If the device reports that it is not connected, status is left unchanged for
		/// another try.
		/// </summary>
		void RefreshConnected() {
			if (handle == 0) {
				DebugReporter.WriteMessage("Handle == 0");
				return;
			}
			if (IDeviceConnectionExtender.IsConnected(deviceConnection)) {
				DebugReporter.WriteMessage("Already Connected");
				return;
			}

			bool connected = false;
			dll.GetConnectedState(handle, ref connected);
			if (connected) {
				deviceConnection.SetConnected();
			}
			else {
				deviceConnection.SetFailedToConnect("");
			}

			if (!IDeviceConnectionExtender.IsConnected(deviceConnection)) {
				return;
			}

			string modelName;
			// A failure reading the model name, serial number or description disconnects and sets
			// ConnectFailed, which OnCycle then ignores.
			if (dll.GetModelName(handle, out modelName, 68)) {
				name.Value = modelName;
			}
			else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			string serial;
			if (dll.GetSerialNumber(handle, out serial, 16)) {
				serialNumber.Value = serial;
			}
			else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			double xpixelSize = 0;
			double ypixelSize = 0;

			dll.GetPixelSizeX(handle, ref xpixelSize);
			dll.GetPixelSizeY(handle, ref ypixelSize);

			int cameraWidth;
			dll.GetImageSizeX(handle, out cameraWidth);
			int cameraHeight;
			dll.GetImageSizeY(handle, out cameraHeight);

			var desc = new StringBuilder(68);
			if (dll.GetDescription(handle, ref desc, 68)) {
				// Sensor geometry and pixel size are published only after the description was
				// read.
				subframe.SetCamera(cameraWidth, cameraHeight);
				protocol.Value = 0;
				nPixelsX.Value = cameraWidth;
				nPixelsY.Value = cameraHeight;
				pixelMicronsX.Value = xpixelSize;
				pixelMicronsY.Value = ypixelSize;
				ccdFlags.Value = 0;
				cameraflags.Value = 0;
				description.Value = desc.ToString();
				manufacturer.Value = "DORVILIA";
			}
			else {
				Disconnect();
				status.Value = CameraStatus.ConnectFailed;
				return;
			}

			colourType.Value = CameraColourType.Mono;

			bool isFastMode;
			dll.GetCanSetReadoutSpeed(handle, out isFastMode);
			hasFastMode.Value = isFastMode;

			cameraGain.SetHandle(handle);
			coolingControl.SetHandle(handle);
			shutterControl.SetHandle(handle);
			// Uses the shutter availability, so shutterControl must receive its handle first.
			darkModeControl.SetHandle(handle, shutterControl.HasShutterControl.Value);

			bool filterWheelControl;
			dll.GetHasFilterWheel(handle, out filterWheelControl);
			filterWheel.Set(handle, (string)name, serialNumber.Value, true);

			bool guiderControl;
			dll.GetCanPulseGuide(handle, out guiderControl);
			this.guiderControl.SetHandle(handle, guiderControl);
			cameraSpecificOptions.SetHandle(handle);

			// Standby is reached only after every query and sub-control setup above has succeeded.
			status.Value = CameraStatus.Standby;
		}

		#region IExposure

		/// <summary>
		/// Only requests an exposure. OnCycle calls DoStartImage when the device is idle and any
		/// trigger allows.
		/// </summary>
		void StartImage() {
			Console.WriteLine("Start Image");
			DebugReporter.WriteMessage("Start Image");
			status.Value = CameraStatus.WaitingToStartExposure;
		}

		void DoStartImage() {
			App.Start(IxsalinImagePerformanceSections.DoStartImage);

			// Applies the binning and subframe from the current settings. In Colour binning mode a
			// colour camera is then set to 1 x 1.
			dll.Bin(handle, XBin.Value.Value, YBin.Value.Value);
			dll.Subframe(handle, Subframe.X.Value.Value, Subframe.Y.Value.Value, Subframe.Width.Value.Value, Subframe.Height.Value.Value);

			switch (binningMode.Value) {
				case Ixsalin.Image.BinningMode.Normal:
					dll.Bin(handle, XBin.Value.Value, YBin.Value.Value);
					break;
				case Ixsalin.Image.BinningMode.Colour:
					if (ColourType.Value == CameraColourType.Colour) {
						dll.Bin(handle, 1, 1);
					}
					else {
						dll.Bin(handle, XBin.Value.Value, YBin.Value.Value);
					}
					break;
			}

			// The last argument is true unless dark mode is on.
			dll.StartExposure(handle,
				ExposureTime.Value.Value.TotalSeconds,
				!DarkModeControl.DarkMode.Value);

			exposureStartTime.Value = timing.GetTime();
			// For a 2.5 s exposure starting at time t, OnCycle waits until t + 2.5 s before
			// polling for the image.
			exposureEndTime.Value = exposureStartTime.Value + ExposureTime.Value.Value;
			status.Value = CameraStatus.TakingImage;

			App.Stop(IxsalinImagePerformanceSections.DoStartImage);
		}

		void StopImage() {
			DebugReporter.WriteMessage("Stop Image");
			dll.StopExposure(handle);
			status.Value = CameraStatus.Standby;
		}
		#endregion

		/// <summary>
		/// Zeroing the handle makes later Disconnect calls do nothing and makes RefreshConnected
		/// return early.
		/// </summary>
		public void Disconnect() {
			if (handle == 0) {
				return;
			}
			dll.Disconnect(handle);
			dll.ReleaseHandle(handle);
			handle = 0;

			deviceConnection.SetDisconnected();
		}

		#region Old Shit
		/// <summary>
		/// Turning the toggle on or off runs StartImage or StopImage through ThreadSafeSmartToggle.
		/// </summary>
		public ISmartToggle StartStopImage {
			get { return startStopImage; }
		}

		public ISmartHandler<bool> HasFastMode {
			get { return hasFastMode; }
		}

		public ICameraGain CameraGain {
			get { return cameraGain; }
		}

		public ICameraSpecificOptions CameraSpecificOptions {
			get { return cameraSpecificOptions; }
		}

		public ICoolingControl CoolingControl {
			get { return coolingControl; }
		}

		public IDarkModeControl DarkModeControl {
			get { return darkModeControl; }
		}

		public IFilterWheel FilterWheel {
			get { return filterWheel; }
		}

		public IGuiderControl GuiderControl {
			get { return guiderControl; }
		}

		public ICameraShutterControl ShutterControl {
			get { return shutterControl; }
		}

		public IWindowHeater WindowHeater {
			get { return windowHeater; }
		}

		/// <summary>
		/// Amplifier and VoltageMonitor return shared Empty instances, not per-camera objects.
		/// </summary>
		public IAmpControl Amplifier {
			get { return AmpControlEmpty.Empty; }
		}

		public ICameraColumnRepair ColumnRepair {
			get { return columnRepair; }
		}

		public IEEPDevice EEPDevice {
			get { return eepDevice; }
		}

		public IFirmwareUploader FirmwareUploader {
			get { return firmwareUploader; }
		}

		public IOverlappedExposureControl OverlappedExposureControl {
			get { return overlappedExposureControl; }
		}

		public IPrechargeMonitor PrechargeMonitor {
			get { return prechargeMonitor; }
		}

		public IPreviewModeControl PreviewModeControl {
			get { return previewModeControl; }
		}

		public IVoltageMonitor VoltageMonitor {
			get { return VoltageMonitorEmpty.Empty; }
		}
		#endregion

		#region Quick Image
		public IRawImage TakeQuickImage(TimeSpan time) {
			return null;
		}
		#endregion
	}
}
