/*
 * Wraps one camera reached through an IArtemisDLL handle and runs its exposures as a polled state
 * machine driven by the status value. The constructor builds one sub-control per camera feature,
 * starts connecting and registers OnCycle as a repeating task. RefreshConnected reads the name,
 * serial number, properties and colour data once the library reports the camera connected, hands
 * the handle to every sub-control and sets Standby. Switching the start/stop toggle on sets
 * WaitingToStartExposure; OnCycle then starts the exposure when the camera is idle, waits for the
 * end time, downloads the pixels and fires an image. In fast live-stream mode, frames arrive
 * instead through the OnFastImage library callback into the fast-mode image manager, which OnCycle
 * polls.
 */
using Ixsalin.Core;
using ArtemisDLL.NET;
using System;
using System.Diagnostics;
using System.IO;

namespace Ixsalin.Image
{
    public class Camera2 : Camera2Base, ICamera2
    {
        /// <summary>
        /// Static, so it is shared by every instance; when true, and the camera offers a PadData
        /// option that is switched off, OnCycle scales the downloaded pixels after each normal
        /// download.
        /// </summary>
        public static bool AlwaysPadData;

        /// <summary>
        /// Disconnect sets this to IntPtr.Zero, and both RefreshConnected and Disconnect return
        /// early while it is zero.
        /// </summary>
        private IntPtr handle;
        private IArtemisDLL artemisDLL;
        private ITimingHelper timing;
        private ThreadSafeSmartToggle startStopImage;
        /// <summary>
        /// Snapshot of the exposure settings taken through SetFrom in DoStartImage and
        /// TakeQuickImage; OnCycle reads its binning mode and bins from here when it builds a
        /// colour image.
        /// </summary>
        private ExposureParams2 currentImageParams;

        /// <summary>
        /// Held in a field so the delegate stays referenced for as long as this object lives,
        /// because the library keeps it after SetFastCallback in RefreshConnected.
        /// </summary>
        private ArtemisSetFastCallback fastCallback;
        private CameraFastModeImageManager fastModeImageManager;
        /// <summary>
        /// Counts fast-mode callback frames since the last StartFastExposure; DoStartImage resets
        /// the count to 0, and OnFastImage restarts the stopwatch on the first frame.
        /// </summary>
        private Stopwatch fastModeSW;
        private int fastModeNmrImage;
        /// <summary>
        /// Time and rate of the images that OnCycle takes from the fast-mode manager, which is
        /// separate from the callback frame rate kept in fastModeFPS.
        /// </summary>
        private Stopwatch fpsSW = new Stopwatch();
        private SmartHandler<double> fps = new SmartHandler<double>(0);
        /// <summary>
        /// Chosen in DoStartImage; true sends OnCycle to the fast-mode manager instead of
        /// ImageReady polling, and makes StopImage stop the stream writer.
        /// </summary>
        private bool isFastLoop;

        private AmpControl amplifier;
        private CameraGain cameraGain;
        private CameraColumnRepair columnRepair;
        private CameraSpecificOptions cameraSpecificOptions;
        private CoolingControl coolingControl;
        private DarkModeControl darkModeControl;
        private EEPDevice eepDevice;
        private InternalFilterWheel filterWheel;
        private FirmwareUploader firmwareUploader;
        private GuiderControl guiderControl;
        private CameraHotPixels hotPixels;
        private OverlappedExposureControl overlappedExposureControl;
        private PrechargeMonitor prechargeMonitor;
        private PreviewModeControl previewModeControl;
        private CameraShutterControl shutterControl;
        private VoltageMonitor voltageMonitor;
        private WindowHeater windowHeater;
        private IFastModeStreamWriter fmsw;
        /// <summary>
        /// Enable flag shared by both actions of the start/stop toggle; OnFMSWUpdate sets it to
        /// false while the stream writer is decoding.
        /// </summary>
        private SmartHandler<bool> canStartImage;
        /// <summary>
        /// Number of fast-loop images fired by OnCycle, used together with fpsSW to compute fps.
        /// </summary>
        private int nImage = 0;


        /// <summary>
        /// Sub-controls are created before RefreshConnected because RefreshConnected passes the
        /// handle to each of them. The settings folder is built from Name and SerialNumber as they
        /// stand after that first call, so they hold the camera's own values only if the library
        /// already reported the camera connected.
        /// </summary>
        public Camera2(ITimingHelper timing, string cameraSettingsDir, IntPtr handle, IArtemisDLL artemisDLL, ITestBench testBench = null, IFastModeStreamWriter fmsw = null)
            : base(timing)
        {
            this.handle = handle;
            this.artemisDLL = artemisDLL;
            this.timing = timing;

            // Created once here, but registered with the library only in RefreshConnected, and
            // only for cameras that report fast mode.
            fastCallback = new ArtemisSetFastCallback(OnFastImage);

            // Without a supplied writer an empty one is added as a child, so fmsw is never null
            // after construction.
            if (fmsw == null)
                fmsw = this.AddChild<FastModeStreamWriterEmpty>( new FastModeStreamWriterEmpty());

            fastModeImageManager = new CameraFastModeImageManager(fmsw);

            this.fmsw = fmsw;

            this.canStartImage = new SmartHandler<bool>(true);
            // Switching the toggle on runs StartImage and switching it off runs StopImage;
            // canStartImage gates both actions.
            startStopImage = new ThreadSafeSmartToggle(timing, new SmartAction(StartImage, canStartImage), "Start Image", new SmartAction(StopImage, canStartImage), "Stop Image");
            this.currentImageParams = new ExposureParams2();
            this.amplifier = new AmpControl(artemisDLL);
            this.cameraGain = new CameraGain(artemisDLL);
            this.cameraSpecificOptions = new CameraSpecificOptions(artemisDLL);
            this.columnRepair = new CameraColumnRepair(artemisDLL);
            this.coolingControl = this.AddChild< CoolingControl>(new CoolingControl(timing, artemisDLL, null));
            this.darkModeControl = new DarkModeControl(artemisDLL);
            this.eepDevice = new EEPDevice(artemisDLL);
            this.filterWheel = this.AddChild<InternalFilterWheel>(new InternalFilterWheel(timing, artemisDLL));
            this.firmwareUploader = new FirmwareUploader(artemisDLL);
            this.guiderControl = new GuiderControl(artemisDLL);
            this.hotPixels = new CameraHotPixels(timing, artemisDLL, this.startStopImage);
            this.overlappedExposureControl = new OverlappedExposureControl(artemisDLL);
            this.previewModeControl = new PreviewModeControl(artemisDLL);
            this.prechargeMonitor = new PrechargeMonitor(timing, artemisDLL);
            this.shutterControl = new CameraShutterControl(artemisDLL);
            this.voltageMonitor = new VoltageMonitor(timing, artemisDLL);
            this.windowHeater = new WindowHeater(artemisDLL);

            this.isFastLoop = false;

            this.SetCameraSpecificOptions( this.cameraSpecificOptions);

            // Starting in Connecting makes OnCycle keep calling RefreshConnected until the library
            // reports either connected or failed.
            this.name.Value = "Connecting";
            this.status.Value = CameraStatus.Connecting;

            // Called once here so that a camera already connected is set up before the settings
            // folder is named.
            RefreshConnected();

            string dir = Path.Combine(cameraSettingsDir, this.Name.Value, this.SerialNumber.Value);

            Tools.CreateDirectory(dir, false);

            // Cooling settings are saved to a file in the per-camera folder.
            AddSaveFile<CoolingControl>(this.coolingControl, Path.Combine(dir, "CoolingSettings.txt"));

            // Reruns OnFMSWUpdate whenever the stream writer changes state, so canStartImage
            // follows the writer.
            this.AddListen(this.fmsw.State, OnFMSWUpdate);
            
            // OnCycle is the repeating poll that drives connection, exposure start, download and
            // image output.
            this.AddRepeat(OnCycle, "Camera2-Cycle");
        }

        /// <summary>
        /// Shutting down disconnects, which also stops any exposure in progress.
        /// </summary>
        protected override void DoShutdown()
        {
            this.Disconnect();
        }
        /// <summary>
        /// Returns false without asking the library when deviceConnection already says
        /// disconnected; if the library reports that the handle is lost, Disconnect clears the
        /// handle and sets NotConnected before returning false.
        /// </summary>
        public bool CheckConnected()
        {
            if (!deviceConnection.IsConnected())
                return false;
            
            if (!artemisDLL.IsConnected(handle))
            {
                this.Disconnect();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Blocks starting or stopping images while the stream writer is in the Decoding state, and
        /// allows both again in every other state.
        /// </summary>
        private void OnFMSWUpdate()
        {
            if( this.fmsw.State.Value == FastModeTempFileWriterState.Decoding)
            {
                this.canStartImage.Value = false;
                return;
            }

            this.canStartImage.Value = true;
        }
        /// <summary>
        /// Library callback for each fast-mode frame, ignored unless it is for this camera's
        /// handle. The first frame only starts the stopwatch, because a rate needs an interval
        /// between frames. For example, 11 frames with 2000 ms elapsed give (11 - 1) / 2.0 = 5 fps.
        /// </summary>
        private void OnFastImage(IntPtr handle, int x, int y, int w, int h, int binx, int biny, IntPtr imageBuffer)
        {
            if (this.handle != handle)
                return;

            if (this.fastModeNmrImage == 0)
                fastModeSW = Stopwatch.StartNew();
            this.fastModeNmrImage++;
            if (this.fastModeNmrImage > 1)
            {
                double fps = (this.fastModeNmrImage - 1) / (0.001 * this.fastModeSW.ElapsedMilliseconds);
                this.fastModeFPS.Value = Math.Round(fps, 2);
            }
            // Only a colour sensor in default or colour mode yields a colour frame, and then only
            // with colour binning or with 1x1 binning; any other binning falls back to mono.
            bool colour = false;
            switch (this.colourMode.Value)
            {
                case CameraColourMode.CameraDefault:
                case CameraColourMode.Colour:
                    if (this.colourType.Value == CameraColourType.Colour)
                    {
                        if (this.binningMode.Value == Ixsalin.Image.BinningMode.Colour)
                            colour = true;
                        else if (binx == 1 && biny == 1)
                            colour = true;
                    }
                    break;
            }

            double pixelX = (double)this.pixelMicronsX;
            double pixelY = (double)this.pixelMicronsY;
            // The filter index is passed one-based (index 0 becomes 1) and stays null when no
            // filter is set; OnCycle later builds images from this data through CreateImage.
            this.fastModeImageManager.Update(x, y, w, h, binx, biny, imageBuffer, colour ? ImageType.Colour : ImageType.Mono, pixelX, pixelY, this.ExposureTime.Value.Value, this.timing.GetTime(), (int)this.bayerOffsetX, (int)this.bayerOffsetY, this.Gain.Value, this.Offset.Value, this.filter.Value == null ? (ushort?)null : (ushort)(this.filter.Value + 1), (double?)this.setTemp, (double?)this.ccdTemp);
        }
        /// <summary>
        /// Idle and failed statuses do nothing, and Connecting retries the connection.
        /// WaitingToStartExposure starts an exposure once the camera is idle. Every other status
        /// waits for exposureEndTime and then either polls the fast-mode manager or checks for a
        /// finished, failed or downloading image.
        /// </summary>
        private unsafe void OnCycle()
        {
            switch (this.status.Value)
            {
                case CameraStatus.NotConnected:
                case CameraStatus.ConnectFailed:
                case CameraStatus.Standby:
                case CameraStatus.Failed:
                    return;

                case CameraStatus.Connecting:
                    this.RefreshConnected();
                    return;
                case CameraStatus.WaitingToStartExposure:
                    // When an external trigger is attached, the exposure waits until it reports
                    // CanTakeImage.
                    if((this.externalTrigger != null) && (!this.externalTrigger.CanTakeImage.Value))
                    {
                        return;
                    }
                    // Only an idle camera gets a new exposure; otherwise the status stays
                    // unchanged and the next cycle checks again.
                    if (artemisDLL.CameraState(handle) == ArtemisCameraState.Idle)
                    {
                        Ixsalin.Core.DebugReporter.WriteMessage("Take Image!!");
                        this.DoStartImage();
                        Performance.App.Start(IxsalinImagePerformanceSections.WaitingForStartExposure);
                    }
                    else
                    {
                        Ixsalin.Core.DebugReporter.WriteMessage("");
                    }
                    return;

                default:
                    // exposureEndTime is set in DoStartImage as the start time plus ExposureTime,
                    // so no image is looked for before that time.
                    if (this.timing.GetTime() < this.exposureEndTime.Value)
                    {
                        Ixsalin.Core.DebugReporter.WriteMessage("Exposing!!");
                        return;
                    }

                    this.downloadPercent.Value = artemisDLL.DownloadPercent(handle);

                    // Each cycle takes at most one image from the manager and leaves the status
                    // unchanged, so the loop goes on until the toggle stops it. The first image
                    // starts fpsSW; later ones compute fps as images over seconds, e.g. the third
                    // image at 1.0 s gives 3 / 1.0 = 3.
                    if (this.isFastLoop)
                    {
                        IRawImage img2 = this.fastModeImageManager.CreateImage();
                        if (img2 != null)
                        {
                            if (this.nImage == 0)
                            {
                                this.nImage = 1;
                                this.fpsSW.Start();
                            }
                            else
                            {
                                this.nImage++;
                                double t = (double)((double)this.fpsSW.ElapsedMilliseconds / 1000);
                                this.fps.Value =  (t == 0.0 ) ? 0.0 : this.nImage / t;
                            }
                            FireImageGenerated(img2);
                        }
                        return;
                    }
                    
                    // Normal path: the status changes to DownloadingImage and the pixels are read
                    // once the library reports the image ready.
                    if (artemisDLL.ImageReady(handle))
                    {
                        Ixsalin.Core.DebugReporter.WriteMessage("Image Ready!!");
                        Performance.App.Stop(IxsalinImagePerformanceSections.WaitingForStartExposure);
                        Performance.App.Stop(IxsalinImagePerformanceSections.ImageCycle);
                        Performance.App.Start(IxsalinImagePerformanceSections.ImageCycle);

                        Performance.App.Start(IxsalinImagePerformanceSections.NewImageTotal);

                        this.status.Value = CameraStatus.DownloadingImage;
                        Performance.App.Start(IxsalinImagePerformanceSections.DownloadImage);

                        int x, y, w, h, binX, binY;
                        artemisDLL.GetImageData(handle, out x, out y, out w, out h, out binX, out binY);

                        IPixelListEditor pList;

                        // Reuses imagePixelList first, then cameraPixelList, and only otherwise
                        // creates a list of w by h; SetPixels is called with the downloaded size
                        // in every case before the buffer is filled.
                        if (this.imagePixelList != null)
                            pList = this.imagePixelList;
                        else if (this.cameraPixelList != null)
                            pList = this.cameraPixelList;
                        else
                            pList = new PixelList(w, h);

                        pList.SetPixels(w, h);
                        // GetImageBuffer writes w * h values through the list's pixel pointer,
                        // which is disposed as soon as the copy ends.
                        using (IUShortPointer pointer = pList.CreatePixelPointer())
                        {
                            //This next call uploads the image from the camera
                            artemisDLL.GetImageBuffer(handle, pointer.Pointer, w * h);
                        }

                        this.cameraSpecificOptions.RefreshSensorTemp();

                        // Scales data from a camera with padding switched off: bin factor 1 shifts
                        // left by 4 (x16), factor 4 (2x2) shifts left by 2 (x4), and factor 9
                        // (3x3) multiplies by 9; other factors are left unchanged. A 1x1 value of
                        // 100 becomes 1600, and any result above 65535 wraps in the default
                        // unchecked context, since the target is UInt16.
                        if (Camera2.AlwaysPadData)
                        {
                            ICameraSpecificOptions options = CameraSpecificOptions;
                            if(options.PadData.HasOption.Value)
                            {
                                if(!options.PadData.Value.Value)
                                {
                                    int binFactor = binX * binY;
                                    int noPixels = pList.NmrPixel;
                                    using(var ptr = pList.CreatePixelPointer()) {
                                        UInt16 * pPixel = ptr.Pointer;

                                        switch(binFactor)
                                        {
                                            case 1:
                                                for(int i = 0; i < noPixels; i++) {
                                                    pPixel[i] <<= 4;
                                                }
                                                break;
                                            case 4:
                                                for (int i = 0; i < noPixels; i++) {
                                                    pPixel[i] <<= 2;
                                                }
                                                break;
                                            case 9:
                                                for (int i = 0; i < noPixels; i++) {
                                                    pPixel[i] *= 9;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        
                        // The set point is recorded only while the cooling status is Cooling, and
                        // the temperature whenever the camera has cooling; both stay null on
                        // cameras without cooling.
                        double? coolingSetPoint = null;
                        double? coolingTemp = null;

                        if (this.coolingControl.HasCooling.Value)
                        {
                            if(this.coolingControl.Status.Value == ArtemisCoolingStatus.Cooling) {
                                coolingSetPoint = (double)this.coolingControl.SetPoint.Value.Value;
                            }
                            coolingTemp = this.coolingControl.Temperature.Value;
                        }

                        // The filter number is recorded one-based, as in OnFastImage.
                        var imageDetails = new ImageDetails(x, y, w, h, binX, binY, 
                            (double)pixelMicronsX, (double)pixelMicronsY, 
                            this.ExposureTime.Value.Value, 
                            timing.GetTime(), 
                            (int)this.bayerOffsetX, 
                            (int)this.bayerOffsetY, 
                            this.Gain.Value, 
                            this.Offset.Value, 
                            this.filter.Value == null ? (ushort?)null : (ushort)(this.filter.Value + 1), 
                            coolingSetPoint, 
                            coolingTemp);

                        Performance.App.Stop(IxsalinImagePerformanceSections.DownloadImage);

                        // Same colour rule as OnFastImage, applied to the bins reported for the
                        // downloaded image.
                        bool colourResults = false;

                        switch (this.colourMode.Value)
                        {
                            case CameraColourMode.CameraDefault:
                            case CameraColourMode.Colour:
                                if (this.colourType.Value == CameraColourType.Colour)
                                {
                                    if (this.binningMode.Value == Ixsalin.Image.BinningMode.Colour)
                                        colourResults = true;
                                    else if (binY == 1 && binX == 1)
                                        colourResults = true;
                                }
                                break;
                        }
                        
                        this.overlappedExposureControl.UpdateGap();

                        // Hot pixels are computed from the downloaded data and attached to the
                        // image, whether it is colour or mono.
                        var hotPixels = this.hotPixels.CalcHotPixels(pList, w, h);
                        if (colourResults)
                        {
                            IBinningInfo d = BinningInfo.Standard;

                            // In colour binning mode DoStartImage bins the colour sensor at 1x1,
                            // so the requested bins travel in BinningInfo and the details record
                            // 1x1 to match the downloaded data.
                            if (this.currentImageParams.BinningMode.Value == Ixsalin.Image.BinningMode.Colour)
                            {
                                d = new BinningInfo(Ixsalin.Image.BinningMode.Colour, this.currentImageParams.XBin.Value.Value, this.currentImageParams.YBin.Value.Value);
                                imageDetails.XBin = 1;
                                imageDetails.YBin = 1;
                            }
                            IRawImage resultImage = RawImage.CreateColour(imageDetails, pList, d, hotPixels);
                            this.FireImageGenerated(resultImage);
                        }
                        else
                        {
                            IRawImage resultImage = RawImage.CreateMono(imageDetails, pList, BinningInfo.Standard, hotPixels);

                            this.FireImageGenerated(resultImage);
                        }

                        // A single image returns the camera to Standby and switches the toggle
                        // off; live streaming goes back to WaitingToStartExposure, so the next
                        // cycle starts another exposure.
                        switch (this.exposureMode.Value)
                        {
                            case CameraExposureMode.SingleImage:
                                this.status.Value = CameraStatus.Standby;
                                this.startStopImage.SetIsOn(false);
                                break;
                            case CameraExposureMode.LiveStream:
                                this.status.Value = CameraStatus.WaitingToStartExposure;
                                break;
                        }
                        Performance.App.Stop(IxsalinImagePerformanceSections.NewImageTotal);
                        Performance.App.FireUpdated();
                    }
                    else
                    {
                        // A failed image stops the exposure and leaves the status at Failed, which
                        // OnCycle then ignores.
                        if (artemisDLL.ImageFailed(handle))
                        {
                            this.StopImage();
                            this.status.Value = CameraStatus.Failed;
                        }
                        else
                        {
                            Ixsalin.Core.DebugReporter.WriteMessage("Image Not Ready!!");
                            // While the library is downloading, the status changes to
                            // DownloadingImage; that status still uses the default branch, so
                            // polling continues.
                            if (artemisDLL.CameraState(handle) == ArtemisCameraState.Downloading)
                            {
                                Ixsalin.Core.DebugReporter.WriteMessage("Downloading!!");
                                this.status.Value = CameraStatus.DownloadingImage;
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Does nothing while the handle is zero or the camera is already connected. A library
        /// state of Connecting marks the connection and waits for the next cycle; any state other
        /// than Connected sets ConnectFailed. After connecting, a failure to read the name, serial
        /// number, properties or colour data disconnects and sets ConnectFailed.
        /// </summary>
        private void RefreshConnected()
        {
            DebugReporter.WriteMessage(String.Format("Connecting Camera {0}... ", handle));
            if (handle == IntPtr.Zero)
            {
                DebugReporter.WriteMessage("Handle == Zero");
                return;
            }

            if (this.deviceConnection.IsConnected())
            {
                DebugReporter.WriteMessage("Already Connected");
                return;
            }

            switch (artemisDLL.ConnectionState(handle))
            {
                case ArtemisCameraConnectionState.Connecting:
                    this.deviceConnection.SetConnecting();
                    return;

                case ArtemisCameraConnectionState.Connected:
                    this.deviceConnection.SetConnected();
                    break;

                default:
                    this.deviceConnection.SetFailedToConnect(string.Empty); 
                    this.status.Value = CameraStatus.ConnectFailed;
                    break;
            }


            if (this.deviceConnection.IsConnected() == false)
                return;

            string name;
            if (artemisDLL.CameraName(handle, out name))
            {
                this.name.Value = name;
            }
            else
            {
                this.Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }
            string serialString;
            if (artemisDLL.CameraSerialString(handle, out serialString))
            {
                this.serialNumber.Value = serialString;
            }
            else
            {
                this.Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }

            ArtemisPropertiesWrapper properties;
            if (artemisDLL.Properties(handle, out properties))
            {
                // The subframe is told the full sensor size in pixels.
                this.subframe.SetCamera(properties.NPixelsX, properties.NPixelsY);

                this.protocol.Value = properties.Protocol;
                this.nPixelsX.Value = properties.NPixelsX;
                this.nPixelsY.Value = properties.NPixelsY;
                this.pixelMicronsX.Value = properties.PixelMicronsX;
                this.pixelMicronsY.Value = properties.PixelMicronsY;
                this.ccdFlags.Value = properties.CCDFlags;
                this.cameraflags.Value = properties.Cameraflags;
                this.description.Value = properties.Description;
                this.manufacturer.Value = properties.Manufacturer;
            }
            else
            {
                Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }

            ArtemisColourType colourType; Int32 bayerOffsetX; Int32 bayerOffsetY; Int32 patternXSize; Int32 patternYSize;
            if (artemisDLL.ColourProperties(handle, out colourType, out bayerOffsetX, out bayerOffsetY, out patternXSize, out patternYSize))
            {
                // Only an RGGB pattern counts as Colour; any other pattern becomes Unknown, which
                // the colour checks in OnCycle treat as mono.
                switch (colourType)
                {
                    case ArtemisColourType.ARTEMIS_COLOUR_NONE:
                        this.colourType.Value = CameraColourType.Mono;
                        break;
                    case ArtemisColourType.ARTEMIS_COLOUR_RGGB:
                        this.colourType.Value = CameraColourType.Colour;
                        break;
                    default:
                        this.colourType.Value = CameraColourType.Unknown;
                        break;
                }

                this.bayerOffsetX.Value = bayerOffsetX;
                this.bayerOffsetY.Value = bayerOffsetY;
            }
            else
            {
                Disconnect();
                this.status.Value = CameraStatus.ConnectFailed;
                return;
            }

            if (artemisDLL.HasFastMode(handle))
                artemisDLL.SetFastCallback(handle, this.fastCallback);

            // Automatic black level adjustment is switched off on every connect.
            artemisDLL.AutoAdjustBlackLevel(handle, false);

            // Sub-controls receive the handle only after every read above has succeeded, and
            // several also receive capability flags from the properties.
            this.amplifier.SetHandle(handle);
            this.cameraGain.SetHandle(handle);
            this.cameraSpecificOptions.SetHandle(handle);
            this.columnRepair.SetHandle(handle);
            this.coolingControl.SetHandle(handle);
            this.darkModeControl.SetHandle(handle, properties.HasShutter());
            this.eepDevice.SetHandle(handle);
            this.filterWheel.Set(handle, (string)this.name, this.serialNumber.Value, properties.HasFilterWheel(), true);
            this.firmwareUploader.SetHandle(handle);
            this.guiderControl.SetHandle(handle, properties.HasGuidePort());
            this.hotPixels.SetHandle(handle);
            this.overlappedExposureControl.SetHandle(handle);
            this.previewModeControl.SetHandle(handle, properties.HasPreview());
            this.prechargeMonitor.SetHandle(handle);
            this.shutterControl.SetHandle(handle);
            this.voltageMonitor.SetHandle(handle);
            this.windowHeater.SetHandle(handle);
    
            // Standby is set only here, once every step of the connection has succeeded.
            this.status.Value = CameraStatus.Standby;
        }
        /// <summary>
        /// Returns at once when the handle is already zero, so repeated calls are harmless. The
        /// exposure is stopped before the library disconnects. Because the handle is then zero,
        /// later RefreshConnected calls return early, so this instance does not reconnect.
        /// </summary>
        public void Disconnect()
        {
            if (handle == IntPtr.Zero)
                return;

            this.StopImage();
            artemisDLL.Disconnect(handle);
            handle = IntPtr.Zero;
            this.deviceConnection.SetDisconnected();
            this.status.Value = CameraStatus.NotConnected;
        }
        /// <summary>
        /// Only sets the status and marks the manager as imaging; the exposure itself starts from
        /// OnCycle through DoStartImage once the camera is idle.
        /// </summary>
        private void StartImage()
        {
            Console.WriteLine("Start Image");
            Ixsalin.Core.DebugReporter.WriteMessage("Start Image");
            this.status.Value = CameraStatus.WaitingToStartExposure;
            this.fastModeImageManager.Imaging = true;
        }
        /// <summary>
        /// Takes a snapshot of the settings, then sets binning and the subframe. Colour binning on
        /// a colour sensor bins the camera at 1x1, and every other binning mode applies XBin and
        /// YBin. Fast exposure is used only for a Fast exposure speed combined with live streaming,
        /// and takes whole milliseconds: 25.5 ms is truncated to 25.
        /// </summary>
        private void DoStartImage()
        {
            Performance.App.Start(IxsalinImagePerformanceSections.DoStartImage);
            currentImageParams.SetFrom(this);
            artemisDLL.Bin(handle, XBin.Value.Value, YBin.Value.Value);

            artemisDLL.Subframe(handle, this.Subframe.X.Value.Value, this.Subframe.Y.Value.Value, this.Subframe.Width.Value.Value, this.Subframe.Height.Value.Value);

            switch (this.binningMode.Value)
            {
                case Ixsalin.Image.BinningMode.Normal:
                    artemisDLL.Bin(handle, XBin.Value.Value, YBin.Value.Value);
                    break;
                case Ixsalin.Image.BinningMode.Colour:
                    if (this.ColourType.Value == CameraColourType.Colour)
                        artemisDLL.Bin(handle, 1, 1);
                    else
                        artemisDLL.Bin(handle, XBin.Value.Value, YBin.Value.Value);
                    break;
            }

            if (this.CameraSpecificOptions.ExposureSpeed.Value.Value == CameraSpecificOptionsExposureSpeed.Fast
                && this.exposureMode.Value == CameraExposureMode.LiveStream)
            {
                this.isFastLoop = true;
                this.fastModeNmrImage = 0;
                artemisDLL.StartFastExposure(handle, (int)this.ExposureTime.Value.Value.TotalMilliseconds);


            }
            else
            {
                this.isFastLoop = false;
                artemisDLL.StartExposure(handle, this.ExposureTime.Value.Value);
            }

            this.exposureStartTime.Value = this.timing.GetTime();
            // The end time that OnCycle waits for before it looks for an image.
            this.exposureEndTime.Value = this.exposureStartTime.Value + this.ExposureTime.Value.Value;
            this.status.Value = CameraStatus.TakingImage;
            Performance.App.Stop(IxsalinImagePerformanceSections.DoStartImage);
        }
        /// <summary>
        /// Stops the exposure and sets Standby; after a fast loop it also stops the manager and the
        /// stream writer and sets FirstTime again. isFastLoop is left as it is until the next
        /// DoStartImage.
        /// </summary>
        private void StopImage()
        {
            Ixsalin.Core.DebugReporter.WriteMessage("Stop Image");
            artemisDLL.StopExposure(handle);
            this.status.Value = CameraStatus.Standby;

            if (this.isFastLoop)
            {
                this.fastModeImageManager.Imaging = false;
                this.fmsw.Stop();
                this.fastModeImageManager.FirstTime = true;
            }
        }
        #region ICamera2 Members

        /// <summary>
        /// IntPtr.Zero after Disconnect.
        /// </summary>
        public IntPtr Handle
        {
            get { return this.handle; }
        }
        public ISmartToggle StartStopImage
        {
            get
            {
                return startStopImage;
            }
        }

        /// <summary>
        /// Blocking capture that bypasses the status machine: it waits in 1 ms steps until the
        /// camera is idle, sleeps for the whole exposure, then polls ImageReady. Neither wait loop
        /// has a limit. Returns null if StartExposure fails or the library buffer pointer is zero.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time)
        {
            currentImageParams.SetFrom(this);

            while(this.artemisDLL.CameraState(this.handle) != ArtemisCameraState.Idle)
                System.Threading.Thread.Sleep(1);

            if (this.artemisDLL.StartExposure(this.handle, time) == false)
                return null;
            System.Threading.Thread.Sleep(time);

            while (this.artemisDLL.ImageReady(this.handle) == false)
                System.Threading.Thread.Sleep(1);

            int x, y, w, h, binX, binY;
            this.artemisDLL.GetImageData(this.handle, out x, out y, out w, out h, out binX, out binY);
            IntPtr buffer = this.artemisDLL.ImageBuffer(this.handle);
            if (buffer.ToInt64() == 0)
                return null;
            var pixels = PixelListHelper.MakeUShortCopy(buffer, w * h);
            // Pixel size is fixed at 0.1 and both Bayer offsets at 0, and the result is always
            // mono with no hot pixels.
            var imageDetails = new ImageDetails(x, y, w, h, binX, binY, 0.1, 0.1, this.exposureTime.Value.Value, this.timing.GetTime(), 0, 
                0, 
                this.currentImageParams.Gain.Value, 
                this.currentImageParams.Offset.Value, 
                this.currentImageParams.Filter.Value, 
                this.currentImageParams.SetTemp.Value, 
                this.currentImageParams.CCDTemp.Value);
            return new RawImage(imageDetails, ImageType.Mono, pixels, BinningInfo.Standard, null);
        }
        public IAmpControl Amplifier
        {
            get { return this.amplifier; }
        }
        public ICameraGain CameraGain
        {
            get { return this.cameraGain; }
        }

        public ICameraSpecificOptions CameraSpecificOptions
        {
            get { return this.cameraSpecificOptions; }
        }
        public ICoolingControl CoolingControl
        {
            get { return this.coolingControl; }
        }
        public ICameraColumnRepair ColumnRepair
        {
            get { return this.columnRepair; }
        }
        public IDarkModeControl DarkModeControl
        {
            get { return this.darkModeControl; }
        }
        public IEEPDevice EEPDevice
        {
            get { return this.eepDevice; }
        }
        public IFilterWheel FilterWheel
        {
            get { return this.filterWheel; }
        }
        public IFirmwareUploader FirmwareUploader
        {
            get { return this.firmwareUploader; }
        }
        public IGuiderControl GuiderControl
        {
            get { return this.guiderControl; }
        }
        public IOverlappedExposureControl OverlappedExposureControl
        {
            get { return this.overlappedExposureControl; }
        }

        public IPrechargeMonitor PrechargeMonitor
        {
            get { return this.prechargeMonitor; }
        }
        public IPreviewModeControl PreviewModeControl
        {
            get { return this.previewModeControl; }
        }

        public ICameraShutterControl ShutterControl
        {
            get { return this.shutterControl; }
        }
        public IVoltageMonitor VoltageMonitor
        {
            get { return this.voltageMonitor; }
        }
        public IWindowHeater WindowHeater
        {
            get { return this.windowHeater; }
        }
        #endregion
    }
}
