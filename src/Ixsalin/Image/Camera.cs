/*
 * Drives one physical camera through the IArtemisDLL interface: it connects by device index,
 * starts timed exposures, polls for finished frames and turns the downloaded pixels into mono or
 * colour RawImage objects for listeners. Cycle is registered as a repeating task in the
 * constructor and is the only place images are collected; TakeImage only starts an exposure and
 * sets isWaitingForImage, which Cycle then polls. The handle is shared by every DLL call and by
 * the column repair and cooling helpers, so Connect must succeed before any exposure call. A
 * permanent hot-pixel list is kept in the camera's EEPROM, read on Connect and rewritten after a
 * two-minute calibration exposure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;
using System.Threading;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    public class Camera : CameraBase, IManagableRealCamera
    {
        /// <summary>
        /// Index passed to the DLL's Connect, DeviceSerial and DeviceName calls; defaults to 0.
        /// </summary>
        private int iDevice;
        /// <summary>
        /// Zero while disconnected; set by Connect and cleared by Disconnect.
        /// </summary>
        private IntPtr handle;
        private IArtemisDLL artemisDLL;
        /// <summary>
        /// True from a successful TakeImage until Cycle collects the frame or CancelImage or
        /// Disconnect clears it; while true, further TakeImage calls are ignored.
        /// </summary>
        private bool isWaitingForImage;
        private string serialNumber;
        private CameraDetails details;
        private CameraGain gain;
        private GuiderControl guiderControl;
        private LensControl lensControl;
        private CameraColumnRepair columnRepair;
        /// <summary>
        /// Colour layout reported by the DLL on Connect; in CameraDefault mode only RGGB produces a
        /// colour image.
        /// </summary>
        private ArtemisDLL.NET.ArtemisColourType colourType;
        /// <summary>
        /// Bayer offsets from ColourProperties, copied into every ImageDetails built in Cycle.
        /// </summary>
        private int bayerOffsetX;
        private int bayerOffsetY;
        /// <summary>
        /// Copy of the last exposure request, reused by Reconnect and Cycle to restart an exposure
        /// and read for each image's exposure time.
        /// </summary>
        private ExposureParams exposureSettings;
        /// <summary>
        /// Deadline after which Cycle treats a missing image as a stalled camera: exposure time
        /// plus 30 seconds, set in TakeImage.
        /// </summary>
        private DateTime reconnectTime;

        // clear hot pixels
        private PermanentHotPixelDetector hotPixelDetector;
        /// <summary>
        /// Null when no list is loaded; passed as-is into every RawImage.
        /// </summary>
        private PermanentHotPixelList hotPixels;
        private SmartStateAction<PermanentHotPixelCalcState> reCalcHotPixels;
        private SmartActionPlus clearHotPixels;
        private SmartStateActionListener<PermanentHotPixelCalcState> cancelHotPixelCalc;
        private SmartHandler<Boolean> hasHotPixels;
        private SmartHandler<DateTime> hotPixelCalcEndTime;
        private SmartFunction<IPermanentHotPixelResults> hotPixelCalcFinished;

        private CoolingControl coolingControl;

        public Camera(ITimingHelper timing, IArtemisDLL artemisDLL, int iDevice = 0)
            :base(timing)
        {
            this.iDevice = iDevice;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.isWaitingForImage = false;
            this.details =  new CameraDetails();
            this.gain = new CameraGain(artemisDLL);
            this.guiderControl = new GuiderControl(artemisDLL);
            this.lensControl = new LensControl();
            this.exposureSettings = new ExposureParams();
            this.hotPixelDetector = new PermanentHotPixelDetector();
            this.colourType = ArtemisColourType.ARTEMIS_COLOUR_NONE;
            this.bayerOffsetX = 0;
            this.bayerOffsetY = 0;
            this.hasHotPixels = new SmartHandler<bool>(false);
            // Hot-pixel recalculation is a state machine starting in NotConnected; Connect moves
            // it to Idle, OnReCalcHotPixels to Recalc, and Cycle or cancelling back to Idle.
            this.reCalcHotPixels = new SmartStateAction<PermanentHotPixelCalcState>(PermanentHotPixelCalcState.NotConnected, this.OnReCalcHotPixels, PermanentHotPixelCalcState.Idle);
            // Cancel listens to the recalc state and is bound to Recalc, the state in which a
            // calibration exposure is running.
            this.cancelHotPixelCalc = new SmartStateActionListener<PermanentHotPixelCalcState>(this.reCalcHotPixels, this.OnCancelHotPixelCalc, PermanentHotPixelCalcState.Recalc);
            this.hotPixelCalcFinished = new SmartFunction<IPermanentHotPixelResults>();
            this.hotPixelCalcEndTime = new SmartHandler<DateTime>(DateTime.Now);
            // Clearing combines the recalc action's CanPerform with hasHotPixels in All mode.
            this.clearHotPixels = new SmartActionPlus(SmartActionPlusMode.All, this.OnClearHotPixels, this.reCalcHotPixels.CanPerform, this.hasHotPixels);
            this.columnRepair= new CameraColumnRepair(artemisDLL);

            // The cooling helper only gets a usable handle later, through SetHandle in Connect.
            this.coolingControl = new CoolingControl(timing, artemisDLL, null);

            // Registers Cycle with the base class as a repeating task; collecting finished
            // exposures depends on it.
            AddRepeat(this.Cycle, "CameraCycle");
        }

        static IManagableCamera empty = new EmptyCamera();
        public static IManagableCamera Empty
        {
            get { return Camera.empty; }
        }

        static IManagableRealCamera emptyReal = new EmptyRealCamera();
        public static IManagableRealCamera EmptyReal
        {
            get { return Camera.emptyReal; }
        }

        protected override void DoShutdown()
        {
            this.Disconnect();
        }

        public bool Connect()
        {
            // Already connected: returns true without touching the handle.
            if (this.IsConnected.Value)
            {
                return true;
            }

            this.reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
            this.handle = this.artemisDLL.Connect(this.iDevice);
            if (this.handle == IntPtr.Zero)
            {
                // Five retries 200 ms apart after the first failure, so up to six attempts over
                // about one second before returning false.
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(200);
                    this.handle = this.artemisDLL.Connect(this.iDevice);
                    if (this.handle != IntPtr.Zero)
                    {
                        break;
                    }
                }

                if (this.handle == IntPtr.Zero)
                {
                    return false;
                }
            }

            // Both helpers must receive the new handle before they make any DLL call of their own.
            this.columnRepair.SetHandle(this.handle);
            this.coolingControl.SetHandle(this.handle);

            this.artemisDLL.DeviceSerial(this.iDevice, out this.serialNumber);

            // get properties
            ArtemisDLL.NET.ArtemisPropertiesWrapper artemisProperties;
            this.artemisDLL.Properties(this.handle, out artemisProperties);
            this.details.Set(artemisProperties);

            ArtemisDLL.NET.ArtemisColourType colourType;
            int bx, by, bw, bh;
            this.artemisDLL.ColourProperties(this.handle, out colourType, out bx, out by, out bw, out bh);
            this.colourType = colourType;
            this.bayerOffsetX = bx;
            this.bayerOffsetY = by;

            // Turns off the DLL's automatic black-level adjustment for this handle.
            this.artemisDLL.AutoAdjustBlackLevel(this.handle, false);

            // Needs the sensor size from the properties so that stored pixel indices outside the
            // sensor can be rejected.
            this.LoadPermanentHotPixels(this.iDevice, this.handle, artemisProperties.NPixelsX, artemisProperties.NPixelsY);

            this.SetStatus(CameraStatus.Standby);

            return true;
        }

        public void Disconnect()
        {
            if (!this.IsConnected.Value)
            {
                return;
            }

            this.reCalcHotPixels.SetState(PermanentHotPixelCalcState.NotConnected);
            // A pending exposure is stopped while the handle is still valid, before it is
            // released.
            if (this.isWaitingForImage)
            {
                this.artemisDLL.StopExposure(this.handle);
                this.isWaitingForImage = false;
            }

            this.artemisDLL.Disconnect(this.handle);
            this.handle = IntPtr.Zero;
            this.details.Reset();

            this.coolingControl.Disconnect();

            this.SetStatus(CameraStatus.NotConnected);
        }

        public void Reconnect()
        {
            if (!this.IsConnected.Value)
            {
                return;
            }

            // Saved before Disconnect clears isWaitingForImage, so the exposure can be restarted
            // afterwards with the stored exposureSettings.
            var wasWaitingForImage = this.isWaitingForImage;

            this.Disconnect();

            Thread.Sleep(500);

            this.Connect();

            if (wasWaitingForImage)
            {
                this.TakeImage(this.exposureSettings);
            }
        }

        private void Cycle()
        {
            if (!this.IsConnected.Value)
            {
                return;
            }

            // If the DLL reports the handle as lost, a full Disconnect runs, which sets the status
            // to NotConnected.
            if (!this.artemisDLL.IsConnected(this.handle))
            {
                this.Disconnect();
                return;
            }

            if (!this.isWaitingForImage)
            {
                return;
            }

            if (!this.artemisDLL.ImageReady(this.handle))
            {
                // Example: a 2-minute exposure started at 10:00:00 has a deadline of 10:02:30;
                // polling after that reconnects and starts the exposure again.
                if (DateTime.Now > this.reconnectTime)
                {
                    this.Reconnect();
                    this.TakeImage(this.exposureSettings);
                }
                return;
            }

            // start total
            App.Start(IxsalinImagePerformanceSections.NewImageTotal);

            this.SetStatus(CameraStatus.DownloadingImage);
            // Cleared before the download so that the next cycle does not collect the same frame.
            this.isWaitingForImage = false;

            // start download
            App.Start(IxsalinImagePerformanceSections.DownloadImage);

            int startX, startY, numPixelsX, numPixelsY, actualBinX, actualBinY;
            this.artemisDLL.GetImageData(
                this.handle,
                out startX,
                out startY,
                out numPixelsX,
                out numPixelsY,
                out actualBinX,
                out actualBinY);

            var imagePtr = this.artemisDLL.ImageBuffer(this.handle);
            // A zero buffer pointer ends the cycle without firing an image.
            if (Environment.Is64BitProcess)
            {
                if (imagePtr.ToInt64() == 0)
                {
                    return;
                }
            }
            else
            {
                if (imagePtr.ToInt32() == 0)
                {
                    return;
                }
            }

            // The pixel count passed is numPixelsX*numPixelsY, e.g. 1000x800 gives 800000 ushort
            // values.
            var rawPixels = PixelListHelper.MakeUShortCopy(imagePtr, numPixelsX * numPixelsY);

            // The timestamp is taken at download time, after the exposure has finished.
            ImageDetails imageDetails = new ImageDetails(
                startX,
                startY,
                numPixelsX,
                numPixelsY,
                actualBinX,
                actualBinY,
                this.details.PixelMicronsX,
                this.details.PixelMicronsY,
                this.exposureSettings.ExposureTime,
                DateTime.Now,
                this.bayerOffsetX,
                this.bayerOffsetY                
                );

            App.Stop(IxsalinImagePerformanceSections.DownloadImage);

            // if bin is 1 and we are a bayered camera
            bool createdBayered = false;
            // Colour output is only considered when unbinned, and any binning gives a mono image.
            // CameraDefault follows the DLL's colour type, Colour forces colour, and any other
            // mode stays mono.
            if ((actualBinX == 1) &&
                (actualBinY == 1))
            {
                switch (this.ColourMode.Value)
                {
                    // automatic - try to work it out
                    case CameraColourMode.CameraDefault:
                        {
                            if (this.colourType == ArtemisColourType.ARTEMIS_COLOUR_RGGB)
                            {
                                createdBayered = true;
                            }
                            break;
                        }

                    // always bayered
                    case CameraColourMode.Colour:
                        {
                            createdBayered = true;
                            break;
                        }
                }
            }

            // While a recalculation is running, this frame serves as the calibration image.
            if (this.reCalcHotPixels.State.Value == PermanentHotPixelCalcState.Recalc)
            {
                var results = this.hotPixelDetector.FindHotPixels(-1, new PixelList(rawPixels, numPixelsX, numPixelsY), numPixelsX, numPixelsY);

                int nmrPixels = results.HotPixels.Count;

                // Lists of 999 or more are not stored, and the previous list stays in place; the
                // results are still reported below.
                if (nmrPixels < 999)
                {
                    var si = new SimpleArray<int>();                
                    var hp = new SimpleArray<byte>();

                    // EEPROM layout: a 4-byte count followed by one 4-byte pixel index per hot
                    // pixel, in BitConverter byte order; e.g. 3 pixels give 16 bytes, which
                    // LoadPermanentHotPixels reads back.
                    hp.AddRange(BitConverter.GetBytes(nmrPixels));                    
                    foreach(var info in results.HotPixels)
                    {
                        si.Add(info.PixelIndex, true);
                        hp.AddRange(BitConverter.GetBytes(info.PixelIndex));
                    } 

                    var result = ArtemisDLLWrapper.InfinityWriteEEP(this.handle, hp);                    
                    // The in-memory list changes only when the EEPROM write succeeds.
                    if (result)
                    {
                        this.hotPixels = new PermanentHotPixelList(si, numPixelsX, numPixelsY);
                        this.hasHotPixels.Value = this.hotPixels.Pixels.Count > 0;
                    }
                }

                // Results are published and the state returns to Idle whether or not anything was
                // written.
                this.hotPixelCalcFinished.FireUpdated(results);
                this.reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
            }

            if (createdBayered)
            {
                // The image carries the current hotPixels, which may be the list calculated just
                // above.
                this.FireImageGenerated(
                    RawImage.CreateColour(
                        imageDetails, 
                        rawPixels, 
                        BinningInfo.Standard,
                        this.hotPixels));                
            }
            else
            {
                this.FireImageGenerated(RawImage.CreateMono(imageDetails, rawPixels, BinningInfo.Standard, this.hotPixels));                               
            }

            this.SetStatus(CameraStatus.Standby);

            // total end
            App.Stop(IxsalinImagePerformanceSections.NewImageTotal);

            // update time and memory display
            App.FireUpdated();
        }

        /// <summary>
        /// Ignored while an exposure is pending. Waits up to 3 s (30 x 100 ms) for the DLL to
        /// report Idle, then tries Bin plus StartExposureMS up to five times; if all fail it
        /// reconnects and tries five more times, and disconnects if those fail too. Exposure time
        /// is rounded to whole milliseconds, e.g. 1.5004 s becomes 1500 ms.
        /// </summary>
        public void TakeImage(IExposureParams exposureSettings)
        {
            if (this.isWaitingForImage)
            {
                return;
            }

            // Stored before starting so that Reconnect and Cycle can repeat the same exposure.
            this.exposureSettings.SetFrom(exposureSettings);

            for (int i = 0; i < 30; i++)
            {
                if (this.artemisDLL.CameraState(this.handle) == ArtemisCameraState.Idle)
                {
                    break;
                }
                Thread.Sleep(100);
            }            
            bool started = false;

            for (int i = 0; i < 5; i++)
            {
                this.artemisDLL.Bin(this.handle, exposureSettings.XBin, exposureSettings.YBin);                                
                if (this.artemisDLL.StartExposureMS(this.handle, (int)Math.Round(exposureSettings.ExposureTime.TotalMilliseconds)))
                {
                    started = true;
                    break;
                }
                Thread.Sleep(200);
            }

            if (!started)
            {
                this.Reconnect();
                for (int i = 0; i < 5; i++)
                {
                    this.artemisDLL.Bin(this.handle, exposureSettings.XBin, exposureSettings.YBin);                    
                    if (this.artemisDLL.StartExposureMS(this.handle, (int)Math.Round(exposureSettings.ExposureTime.TotalMilliseconds)))
                    {
                        started = true;
                        break;
                    }
                    Thread.Sleep(200);
                }
                if (!started)
                {
                    this.Disconnect();
                    return;
                }
            }

            this.reconnectTime = DateTime.Now + exposureSettings.ExposureTime + TimeSpan.FromSeconds(30);
            this.SetStatus(CameraStatus.TakingImage);
            this.isWaitingForImage = true;
        }

        /// <summary>
        /// Calls StopExposure up to ten times back to back until it returns true, then resets the
        /// recalc state to Idle and the status to Standby whatever the stop result was.
        /// </summary>
        public void CancelImage()
        {   
            for (int i = 0; i < 10; i++)
            {
                if (this.artemisDLL.StopExposure(this.handle))
                {
                    break;
                }                
            }

            this.reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);

            this.SetStatus(CameraStatus.Standby);
            this.isWaitingForImage = false;
        }

        /// <summary>
        /// Clears the list first, so any early return leaves hotPixels null. The EEPROM is read
        /// only for a device whose DeviceName equals "Infinity".
        /// </summary>
        private void LoadPermanentHotPixels(int iDevice, IntPtr handle, int width, int height)
        {
            this.hotPixels = null;
            string chipName;
            var result = this.artemisDLL.DeviceName(iDevice, out chipName);
            if (!result)
            {
                return;
            }

            if (chipName != "Infinity")
            {
                return;
            }

            IArray<byte> eep;
            result = ArtemisDLLWrapper.InfinityReadEEP(handle, out eep);
            if (!result)
            {
                return;
            }

            var bytes = eep.ToArray();
            int nmrHotPixels = BitConverter.ToInt32(bytes, 0);

            // The count must be between 1 and 999; an EEPROM filled with 0xFF bytes by
            // OnClearHotPixels reads as -1 and is rejected here.
            if (nmrHotPixels <= 0 ||
                nmrHotPixels > 999)
            {
                return;
            }

            var totalNumPixels = width * height;
            var si = new SimpleArray<int>();
            for (int i = 0; i < nmrHotPixels; i++)
            {
                // Index i sits after the 4-byte count, at offset (i+1)*4; indices outside
                // 0..width*height-1 are skipped, e.g. 5000 on a 64x64 sensor of 4096 pixels.
                var hpi = BitConverter.ToInt32(bytes, ((i + 1) * 4));                
                if ((hpi >= 0) &&
                    (hpi < totalNumPixels))
                {
                    si.Add(hpi, true);
                }
            }

            this.hotPixels = new PermanentHotPixelList(si, width, height);
            this.hasHotPixels.Value = (this.hotPixels.Pixels.Count > 0);
        }

        /// <summary>
        /// Stops any exposure, drops the in-memory list, then writes 4000 bytes of 0xFF to the
        /// EEPROM so the stored count reads as -1 on the next Connect.
        /// </summary>
        private void OnClearHotPixels()
        {
            this.CancelImage();

            this.hotPixels = null;
            this.hasHotPixels.Value = false;

            byte[] bytes = new byte[4000];
            for (int i = 0; i < 4000; i++)
            {
                bytes[i] = 255;
            }
            var result = ArtemisDLLWrapper.InfinityWriteEEP(this.handle, new RawArray<byte>(bytes));
        }

        /// <summary>
        /// CancelImage runs first so that TakeImage does not ignore the request, and Recalc is set
        /// after it because CancelImage resets the state to Idle. The calibration is a 2-minute
        /// unbinned exposure, and the end time shown is now plus two minutes.
        /// </summary>
        private void OnReCalcHotPixels()
        {
            this.CancelImage();
            this.reCalcHotPixels.SetState(PermanentHotPixelCalcState.Recalc);
            this.hotPixelCalcEndTime.Value = DateTime.Now.AddMinutes(2);

            var ep = new ExposureParams();
            ep.SetExposureTime(TimeSpan.FromMinutes(2));
            ep.SetXBin(1);
            ep.SetYBin(1);
            this.TakeImage(ep);
        }

        private void OnCancelHotPixelCalc()
        {
            this.CancelImage();
            this.reCalcHotPixels.SetState(PermanentHotPixelCalcState.Idle);
        }

        public string SerialNumber
        {
            get { return this.serialNumber; }
        }
        
        public ICameraDetails Details
        {
            get { return this.details; }
        }
        
        public ICameraGain Gain
        {
            get { return this.gain; }
        }

        public IGuiderControl GuiderControl
        {
            get { return this.guiderControl; }
        }

        public ILensControl LensControl
        {
            get { return this.lensControl; }
        }

        public ICameraColumnRepair ColumnRepair
        {
            get { return this.columnRepair; }
        }
        
        public IExposureParams ExposureParams
        {
            get { return this.exposureSettings; }
        }

        public ICoolingControl CoolingControl
        {
            get { return this.coolingControl; }
        }

        public ISmartAction ClearHotPixels
        {
            get { return this.clearHotPixels; }
        }

        public ISmartAction ReCalcHotPixels
        {
            get { return this.reCalcHotPixels; }
        }

        public ISmartAction CancelHotPixelCalc
        {
            get { return this.cancelHotPixelCalc; }
        }

        public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished
        {
            get { return this.hotPixelCalcFinished; }
        }

        public ISmartHandler<DateTime> HotPixelCalcEndTime
        {
            get { return this.hotPixelCalcEndTime; }
        }

        public ISmartHandler<Boolean> HasHotPixels
        {
            get { return this.hasHotPixels; }
        }

        /// <summary>
        /// Exposes the recalc action's own state handler rather than a separate copy.
        /// </summary>
        public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState
        {
            get { return this.reCalcHotPixels.State; }
        }
    }
}
