/*
 * Presents one long-lived ICamera2 whose handlers and sub-holders are built once in the
 * constructor and then pointed at whichever real camera is current. Set(camera) rebinds each
 * holder to the matching member of the new camera, passes on the stored image trigger and binds
 * the connection last. Set(null), also reached through Clear, clears the holders one by one
 * instead. Consumers can keep the objects returned by the properties across camera swaps. Methods
 * that act on the camera forward to it when one is set, and otherwise do nothing or return null.
 */
using System;
using Ixsalin.Core;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class Camera2Holder : BaseHolder, ICamera2
    {
        /// <summary>
        /// The real camera being wrapped, or null before the first Set and after Clear. It is
        /// stored after SetFrom runs. TakeQuickImage, SetImagePixelList, SetImageTrigger and
        /// Disconnect each check it before forwarding.
        /// </summary>
        private ICamera2 camera;
        private DeviceConnectionHolder deviceConnection;
        /// <summary>
        /// Read-only values: each holder receives the camera's matching ISmartHandler through
        /// SetHandler and is cleared when no camera is set. None of these fields is reassigned
        /// after the constructor, so the properties below always hand out the same objects.
        /// </summary>
        private SmartHandlerHolder<CameraStatus> status;
        private SmartHandlerHolder<DateTime> exposureStartTime;
        private SmartHandlerHolder<DateTime> exposureEndTime;
        private SmartHandlerHolder<int> downloadPercent;
        private SmartHandlerHolder<double> fastModeFPS;
        private SmartHandlerHolder<string> name;
        private SmartHandlerHolder<string> serialNumber;
        private SmartHandlerHolder<int> protocol;
        private SmartHandlerHolder<int> nPixelsX;
        private SmartHandlerHolder<int> nPixelsY;
        private SmartHandlerHolder<double> pixelMicronsX;
        private SmartHandlerHolder<double> pixelMicronsY;
        private SmartHandlerHolder<int> ccdFlags;
        private SmartHandlerHolder<int> cameraflags;
        private SmartHandlerHolder<string> description;
        private SmartHandlerHolder<string> manufacturer;
		private SmartHandlerHolder<CameraColourType> colourType;
		private SmartHandlerHolder<int> bayerOffsetX;
		private SmartHandlerHolder<int> bayerOffsetY;
        /// <summary>
        /// Settable values use a separate holder type so that ExposureMode, BinningMode,
        /// ColourMode, Filter, SetTemp and CCDTemp can be exposed as ISetableSmartHandler.
        /// </summary>
        private SmartSettableHandlerHolder<CameraExposureMode> exposureMode;
        /// <summary>
        /// The range holders for exposure time and X and Y binning copy the camera's state with
        /// SetFrom in Set rather than taking a handler.
        /// </summary>
        private SmartRangeTimeSpanHolder exposureTime;
        private SmartSettableHandlerHolder<BinningMode> binningMode;
        private SmartRangeIntHolder xBin;
        private SmartRangeIntHolder yBin;
        private SubframeHolder subframe;
        private SmartSettableHandlerHolder<CameraColourMode> colourMode;
        private SmartHandlerHolder<ushort?> gain;
        private SmartHandlerHolder<ushort?> offset;
		private SmartSettableHandlerHolder<ushort?> filter;
		private SmartSettableHandlerHolder<double?> setTemp;
		private SmartSettableHandlerHolder<double?> ccdTemp;
        private SmartToggleHolder startStopImage;
        private SmartFunctionHolder<IRawImage> imageGenerated;
		/// <summary>
		/// One holder per optional camera feature. Set passes each one the camera's matching member
		/// and Set(null) clears each one.
		/// </summary>
		private AmpControlHolder ampControl;
		private CameraSpecificOptionsHolder cameraSpecificOptions;
		private CameraColumnRepairHolder columnRepair;
		private DarkModeControlHolder darkModeControl;
		private EEPDeviceHolder eepDevice;
		private FilterWheelHolder filterWheel;
		private FirmwareUploaderHolder firmwareUpdoader;
		private GuiderControlHolder guidingControl;
		private OverlappedExposureControlHolder overlappedExposureControl;
		private PrechargeMonitorHolder prechargeMonitor;
		private VoltageMonitorHolder voltageMonitor;
		private WindowHeaterHolder windowHeater;

		/// <summary>
		/// The trigger last given to SetImageTrigger, kept here so Set can hand it to each newly
		/// wrapped camera. It stays null until SetImageTrigger is called, and until then Set passes
		/// null on.
		/// </summary>
		private IImageTrigger externalTrigger;

        /// <summary>
        /// Builds every holder in its empty state. No camera is wrapped until Set is called, so
        /// consumers see the defaults below until then.
        /// </summary>
        public Camera2Holder(ICamera2 camera = null) : base(false)
        {
            this.deviceConnection = new DeviceConnectionHolder();
            // Before the first Set, consumers see status NotConnected and the name "No Camera".
            this.status = new SmartHandlerHolder<CameraStatus>(CameraStatus.NotConnected);
            this.exposureStartTime = new SmartHandlerHolder<DateTime>(DateTime.MinValue);
            // The default end time is one second after DateTime.MinValue, so the default start
            // time comes before the default end time.
            this.exposureEndTime = new SmartHandlerHolder<DateTime>(this.exposureStartTime.Value.AddSeconds(1.0));
            this.downloadPercent = new SmartHandlerHolder<int>(0);
            this.fastModeFPS = new SmartHandlerHolder<double>();
            this.name = new SmartHandlerHolder<string>("No Camera");
            this.serialNumber = new SmartHandlerHolder<string>(string.Empty);
            this.protocol = new SmartHandlerHolder<int>(0);
            this.nPixelsX = new SmartHandlerHolder<int>(0);
            this.nPixelsY = new SmartHandlerHolder<int>(0);
            this.pixelMicronsX = new SmartHandlerHolder<double>(0.0);
            this.pixelMicronsY = new SmartHandlerHolder<double>(0.0);
            this.ccdFlags = new SmartHandlerHolder<int>(0);
			this.cameraflags = new SmartHandlerHolder<int>(0);
            this.description = new SmartHandlerHolder<string>(string.Empty);
            this.manufacturer = new SmartHandlerHolder<string>(string.Empty);
			this.colourType = new SmartHandlerHolder<CameraColourType>(CameraColourType.Unknown);
			this.bayerOffsetX = new SmartHandlerHolder<int>(0);
			this.bayerOffsetY = new SmartHandlerHolder<int>(0);
            this.exposureMode = new SmartSettableHandlerHolder<CameraExposureMode>(CameraExposureMode.SingleImage);
            this.exposureTime = new SmartRangeTimeSpanHolder();
            this.binningMode = new SmartSettableHandlerHolder<BinningMode>(global::Ixsalin.Image.BinningMode.Normal);
            this.xBin = new SmartRangeIntHolder();
            this.yBin = new SmartRangeIntHolder();
            this.subframe = new SubframeHolder();
            this.colourMode = new SmartSettableHandlerHolder<CameraColourMode>(CameraColourMode.CameraDefault);
            this.gain = new SmartHandlerHolder<ushort?>();
            this.offset = new SmartHandlerHolder<ushort?>();
			this.filter = new SmartSettableHandlerHolder<ushort?>();
			this.setTemp = new SmartSettableHandlerHolder<double?>();
			this.ccdTemp =new SmartSettableHandlerHolder<double?>();
			this.startStopImage = new SmartToggleHolder();
			this.imageGenerated = new SmartFunctionHolder<IRawImage>();

			// CoolingControl, ShutterControl, CameraGain and PreviewModeControl are registered
			// with the base class through AddHolder under the name GetPropertyName takes from the
			// lambda, with null as the second argument. Set in this class never rebinds them
			// directly the way it does the explicit fields.
			CoolingControl = AddHolder<ICoolingControl>(global::Ixsalin.Core.Tools.GetPropertyName(() => CoolingControl), null);
			ampControl = new AmpControlHolder();
			cameraSpecificOptions = new CameraSpecificOptionsHolder();
			columnRepair = new CameraColumnRepairHolder();
			darkModeControl = new DarkModeControlHolder();
			eepDevice = new EEPDeviceHolder();
			filterWheel = new FilterWheelHolder();
			firmwareUpdoader = new FirmwareUploaderHolder();
			guidingControl = new GuiderControlHolder();
			overlappedExposureControl = new OverlappedExposureControlHolder();
			prechargeMonitor = new PrechargeMonitorHolder();
			voltageMonitor = new VoltageMonitorHolder();
			windowHeater = new WindowHeaterHolder();
			ShutterControl = AddHolder<ICameraShutterControl>(global::Ixsalin.Core.Tools.GetPropertyName(() => ShutterControl), null);
			CameraGain = AddHolder<ICameraGain>(global::Ixsalin.Core.Tools.GetPropertyName(() => CameraGain), null);
			PreviewModeControl = AddHolder<IPreviewModeControl>(global::Ixsalin.Core.Tools.GetPropertyName(() => PreviewModeControl), null);
        }

        /// <summary>
        /// Same as Set(null). It drops the wrapped camera and clears every holder that Set would
        /// otherwise bind.
        /// </summary>
        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Rebinds the holder to a new camera or, given null, clears it. The field objects are
        /// never replaced, so any object a consumer already holds from a property is still the same
        /// object afterwards; only what it forwards to changes.
        /// </summary>
        public void Set(ICamera2 camera)
        {
			// The base SetFrom runs first with the same argument, null included, before
			// this.camera is updated and before any field is rebound.
			SetFrom(camera);
            this.camera = camera;
            if (camera == null)
            {
                // Gain and Offset are cleared here too, so they do not keep their handlers
                // across camera swaps.
                this.deviceConnection.Clear();
                this.gain.Clear();
                this.offset.Clear();
                this.status.Clear();
                this.exposureStartTime.Clear();
                this.exposureEndTime.Clear();
                this.downloadPercent.Clear();
                this.fastModeFPS.Clear();
                this.name.Clear();
                this.serialNumber.Clear();
                this.protocol.Clear();
                this.nPixelsX.Clear();
                this.nPixelsY.Clear();
                this.pixelMicronsX.Clear();
                this.pixelMicronsY.Clear();
                this.ccdFlags.Clear();
				this.cameraflags.Clear();
				this.description.Clear();
				this.manufacturer.Clear();
				this.colourType.Clear();
				this.bayerOffsetX.Clear();
				this.bayerOffsetY.Clear();
				this.exposureMode.Clear();
                this.exposureTime.Clear();
                this.binningMode.Clear();
                this.xBin.Clear();
                this.yBin.Clear();
                this.subframe.Clear();
                this.colourMode.Clear();
				this.startStopImage.Clear();
				this.imageGenerated.Clear();

				ampControl.Clear();
				cameraSpecificOptions.Clear();
				columnRepair.Clear();
				darkModeControl.Clear();
				eepDevice.Clear();
				filterWheel.Clear();
				firmwareUpdoader.Clear();
				guidingControl.Clear();
				overlappedExposureControl.Clear();
				prechargeMonitor.Clear();
				voltageMonitor.Clear();
				windowHeater.Clear();

                this.filter.Clear();
                this.setTemp.Clear();
                this.ccdTemp.Clear();
            }
            else
            {
                // Each read-only and settable holder takes the camera's handler of the same
                // meaning; for example, NmrPixelsX and NmrPixelsY feed nPixelsX and nPixelsY.
                this.status.SetHandler(camera.Status);
                this.exposureStartTime.SetHandler(camera.ExposureStartTime);
                this.exposureEndTime.SetHandler(camera.ExposureEndTime);
                this.downloadPercent.SetHandler(camera.DownloadPercent);
                this.fastModeFPS.SetHandler(camera.FastModeFPS);
                this.name.SetHandler(camera.Name);
                this.serialNumber.SetHandler(camera.SerialNumber);
                this.protocol.SetHandler(camera.Protocol);
                this.nPixelsX.SetHandler(camera.NmrPixelsX);
                this.nPixelsY.SetHandler(camera.NmrPixelsY);
                this.pixelMicronsX.SetHandler(camera.PixelMicronsX);
                this.pixelMicronsY.SetHandler(camera.PixelMicronsY);
                this.ccdFlags.SetHandler(camera.CCDFlags);
				this.cameraflags.SetHandler(camera.Cameraflags);
                this.description.SetHandler(camera.Description);
                this.manufacturer.SetHandler(camera.Manufacturer);
				this.colourType.SetHandler(camera.ColourType);
				this.bayerOffsetX.SetHandler(camera.BayerOffsetX);
				this.bayerOffsetY.SetHandler(camera.BayerOffsetY);
                this.exposureMode.SetHandler(camera.ExposureMode);
                // Exposure time and the two binning ranges copy state with SetFrom rather than
                // taking a handler, matching how their holders are built.
                this.exposureTime.SetFrom(camera.ExposureTime);
                this.binningMode.SetHandler(camera.BinningMode);
                this.xBin.SetFrom(camera.XBin);
                this.yBin.SetFrom(camera.YBin);
                this.subframe.Set(camera.Subframe);
                this.colourMode.SetHandler(camera.ColourMode);
                this.gain.SetHandler(camera.Gain);
                this.offset.SetHandler(camera.Offset);
				this.startStopImage.Set(camera.StartStopImage);
				this.imageGenerated.Set(camera.ImageGenerated);

				ampControl.Set(camera.Amplifier);
				cameraSpecificOptions.Set(camera.CameraSpecificOptions);
				columnRepair.Set(camera.ColumnRepair);
				darkModeControl.Set(camera.DarkModeControl);
				eepDevice.Set(camera.EEPDevice);
				filterWheel.Set(camera.FilterWheel);
				firmwareUpdoader.Set(camera.FirmwareUploader);
				guidingControl.Set(camera.GuiderControl);
				overlappedExposureControl.Set(camera.OverlappedExposureControl);
				prechargeMonitor.Set(camera.PrechargeMonitor);
				voltageMonitor.Set(camera.VoltageMonitor);
				// WindowHeater is the one sub-feature copied with SetFrom; the others take the
				// camera's object through Set.
				windowHeater.SetFrom(camera.WindowHeater);

                this.filter.SetHandler(camera.Filter);
                this.setTemp.SetHandler(camera.SetTemp);
                this.ccdTemp.SetHandler(camera.CCDTemp);

				// Passes on the stored trigger, so a trigger set while another camera, or no
				// camera, was wrapped also reaches this one.
				camera.SetImageTrigger(externalTrigger);
                // The connection is bound last, so by the time Connection points at the new
                // camera, every other holder already does.
                this.deviceConnection.Set(camera.Connection);
            }
        }

        /// <summary>
        /// Returns null instead of calling anything when no camera is wrapped.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time) { return camera != null ? camera.TakeQuickImage(time) : null; }

        /// <summary>
        /// Ignored when no camera is wrapped. Unlike the trigger, the pixel list is not stored, so
        /// a later Set does not pass it on.
        /// </summary>
        public void SetImagePixelList(IPixelListEditor pixels) { if (camera != null) camera.SetImagePixelList(pixels); }

		public void SetImageTrigger(IImageTrigger trigger) 
		{ 
			// Stored before forwarding so it survives camera swaps. With no camera wrapped, it is
			// only stored and reaches the next camera through Set.
			this.externalTrigger = trigger; 
			if (camera != null) 
				camera.SetImageTrigger(trigger); 
		}

		/// <summary>
		/// Does nothing when no camera is wrapped. It leaves the holders bound; only Set or Clear
		/// changes them.
		/// </summary>
		public void Disconnect() { if (camera != null) camera.Disconnect(); }

		/// <summary>
		/// Each property returns its field, which is the same object for the holder's whole life
		/// regardless of which camera is wrapped.
		/// </summary>
		public IDeviceConnection Connection { get { return deviceConnection; } }

		public ISmartHandler<CameraStatus> Status { get { return status; } }

		public ISmartHandler<DateTime> ExposureStartTime { get { return exposureStartTime; } }

		public ISmartHandler<DateTime> ExposureEndTime { get { return exposureEndTime; } }

		public ISmartHandler<int> DownloadPercent { get { return downloadPercent; } }

		public ISmartHandler<double> FastModeFPS { get { return fastModeFPS; } }

		public ISmartHandler<string> Name { get { return name; } }

		public ISmartHandler<string> SerialNumber { get { return serialNumber; } }

		public ISmartHandler<int> Protocol { get { return protocol; } }

		public ISmartHandler<int> NmrPixelsX { get { return nPixelsX; } }

		public ISmartHandler<int> NmrPixelsY { get { return nPixelsY; } }

		public ISmartHandler<double> PixelMicronsX { get { return pixelMicronsX; } }

		public ISmartHandler<double> PixelMicronsY { get { return pixelMicronsY; } }

		public ISmartHandler<int> CCDFlags { get { return ccdFlags; } }

		public ISmartHandler<int> Cameraflags { get { return cameraflags; } }

		public ISmartHandler<string> Description { get { return description; } }

		public ISmartHandler<string> Manufacturer { get { return manufacturer; } }

		public ISmartHandler<CameraColourType> ColourType { get { return colourType; } }

		public ISmartHandler<int> BayerOffsetX { get { return bayerOffsetX; } }

		public ISmartHandler<int> BayerOffsetY { get { return bayerOffsetY; } }

		public ISetableSmartHandler<CameraExposureMode> ExposureMode { get { return exposureMode; } }

		public ISmartRangeTimeSpan ExposureTime { get { return exposureTime; } }

		public ISetableSmartHandler<BinningMode> BinningMode { get { return binningMode; } }

		public ISmartRangeInt XBin { get { return xBin; } }

		public ISmartRangeInt YBin { get { return yBin; } }

		public ISubframe Subframe { get { return subframe; } }

		public ISetableSmartHandler<CameraColourMode> ColourMode { get { return colourMode; } }

		public ISmartHandler<ushort?> Gain { get { return gain; } }

		public ISmartHandler<ushort?> Offset { get { return offset; } }

		public ISetableSmartHandler<ushort?> Filter { get { return filter; } }

		public ISetableSmartHandler<double?> SetTemp { get { return setTemp; } }

		public ISetableSmartHandler<double?> CCDTemp { get { return ccdTemp; } }

		public ISmartToggle StartStopImage { get { return startStopImage; } }

		public ISmartFunction<IRawImage> ImageGenerated { get { return imageGenerated; } }

		/// <summary>
		/// These four are assigned once in the constructor from AddHolder and have private setters,
		/// so they also stay the same objects.
		/// </summary>
		public ICoolingControl CoolingControl { get; private set; }

		public IAmpControl Amplifier { get { return ampControl; } }

		public ICameraSpecificOptions CameraSpecificOptions { get { return cameraSpecificOptions; } }

		public ICameraGain CameraGain { get; private set; }

		public ICameraColumnRepair ColumnRepair { get { return columnRepair; } }

		public IDarkModeControl DarkModeControl { get { return darkModeControl; } }

		public IEEPDevice EEPDevice { get { return eepDevice; } }

		public IFilterWheel FilterWheel { get { return filterWheel; } }

		public IFirmwareUploader FirmwareUploader { get { return firmwareUpdoader; } }

		public IGuiderControl GuiderControl { get { return guidingControl; } }

		public IOverlappedExposureControl OverlappedExposureControl { get { return overlappedExposureControl; } }

		public IPrechargeMonitor PrechargeMonitor { get { return prechargeMonitor; } }

        public IPreviewModeControl PreviewModeControl { get; private set; }

        public ICameraShutterControl ShutterControl { get; private set; }

		public IVoltageMonitor VoltageMonitor { get { return voltageMonitor; } }

		public IWindowHeater WindowHeater { get { return windowHeater; } }
	}
}
