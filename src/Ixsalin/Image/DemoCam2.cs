/*
 * Simulates a camera by replaying stored images: a replay control supplies the frames, and a
 * repeating Cycle step runs a small status machine that paces them as if they were exposures.
 * Connection follows only whether the replay directory is valid, and it is rechecked whenever IsOn
 * or the directory path changes. When the replay control's current image changes, that image is
 * fired as a generated image. When its next image changes, that image's recorded exposure,
 * binning, gain and offset are copied into the camera's handlers. Hardware sub-parts are filled
 * with empty objects.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DemoCam2:Camera2Base, IDemoCam2
    {
        /// <summary>
        /// Written only by OnNextImageChanged, from the upcoming replay frame's details; the public
        /// Gain and Offset properties expose them without a setter.
        /// </summary>
        private SmartHandler<ushort?> gain;
        private SmartHandler<ushort?> offset;

        public DemoCam2(ITimingHelper timing, IIxsalinMemoryMappedFileFactory mmfFactory = null):base(timing)
        {
            //func stuff
            StartStopImage = new SmartToggle(StartImage, "Start Image", StopImage, "Stop Image");

            //details
            name.Value = "Replay Cam";
            protocol.Value = 666;
            manufacturer.Value = "Ixsalin";
            description.Value = "Demo Cam";

            //setup replay
            ReplayControl = new DemoCamReplayControl(timing, mmfFactory);

            //general
            IsOn = new SmartHandler<bool>(false);
            IgnoreExposureTime = new SmartHandler<bool>(false);
            IsBinning = new SmartHandler<bool>(false);
            SetExposureSettings = new SmartHandler<bool>(false);
            SetStackingSettings = new SmartHandler<bool>(false);
            SaveRawData = new SmartHandler<bool>(false);
            CameraSpeed = new SmartHandler<CameraSpeed>(Image.CameraSpeed.Normal);

            gain = new SmartHandler<ushort?>();
            offset = new SmartHandler<ushort?>();

            //sub parts
            CoolingControl = EmptyCreator.Create<ICoolingControl>();
            ShutterControl = EmptyCreator.Create<ICameraShutterControl>();
            CameraGain = EmptyCreator.Create<ICameraGain>();

            //connection
            AddListen(IsOn, AssertConnected, false);
            // Both listeners call AssertConnected, which reads only the replay directory's
            // validity, so a change to IsOn just triggers a recheck.
            AddListen(ReplayControl.ReplayDir.Path, AssertConnected, false);

            // Image is what gets delivered as camera output, while NextImage is used earlier to
            // load the settings of the frame that follows.
            AddListen<IRawImage>(ReplayControl.Image, OnImageChanged, false);
            AddListen<IRawImage>(ReplayControl.NextImage, OnNextImageChanged, false);

            // Run once here so a camera built with an already valid replay directory starts
            // connected and in Standby.
            AssertConnected();

            // Cycle is registered to run repeatedly, and all exposure pacing happens there rather
            // than in StartImage or StopImage.
            AddRepeat(Cycle, "DemoCam-Cycle");
        }

        /// <summary>
        /// One step of the status machine. Example with a 2 s exposure time: StartImage sets
        /// WaitingToStartExposure; once the trigger allows it, start and end are stamped 2 s apart
        /// and status becomes TakingImage; later steps return early until the end passes, then the
        /// file advances and status goes back to WaitingToStartExposure, so frames keep coming
        /// until the file is at its end and status falls to Standby.
        /// </summary>
        private void Cycle()
        {
            switch (status.Value)
            {
                case CameraStatus.NotConnected:
                case CameraStatus.Connecting:
                case CameraStatus.Standby:
                    break;
                case CameraStatus.WaitingToStartExposure:
                    // Stays waiting and is retried on the next cycle until the external trigger
                    // allows an image.
                    if (!externalTrigger.CanTakeImage.Value)return;

                    exposureStartTime.Value = Timing.GetTime();
                    // The end time stamped here is what the default branch waits for before
                    // delivering the frame.
                    exposureEndTime.Value = exposureStartTime.Value.Add(exposureTime.Value.Value);
                    status.Value = CameraStatus.TakingImage;
                    break;
                default:
                    // Any other status, TakingImage included, lands here; with IgnoreExposureTime
                    // set, a frame is advanced on every cycle without waiting.
                    if (!IgnoreExposureTime.Value &&
                        Timing.GetTime() < exposureEndTime.Value)
                        return;
                    // Stepping the file forward is what changes the replay control's images, which
                    // then reach OnImageChanged and OnNextImageChanged through the listeners.
                    ReplayControl.File.GoForward.Perform();
                    if(ReplayControl.File.IsAtEnd())
                        status.Value = CameraStatus.Standby;
                    else
                        status.Value = CameraStatus.WaitingToStartExposure;

                    Performance.App.FireUpdated();
                    break;
            }
        }

        public void SetImageTrigger(IImageTrigger trigger)
        {
            base.SetImageTrigger(trigger);
        }

        private void OnImageChanged(IRawImage image)
        {
            FireImageGenerated(image);
        }

        private void OnNextImageChanged(IRawImage image)
        {
            // Copies the settings recorded with the upcoming replay frame into the camera's
            // handlers, so callers see the values the next delivered frame was taken with.
            IImageDetails details = image.Details;

            ExposureTime.Value.Value = details.ExposureTime;
            XBin.Value.Value = details.XBin;
            YBin.Value.Value = details.YBin;
            gain.Value = details.Gain;
            offset.Value = details.Offset;
        }

        private void AssertConnected()
        {
            if (ReplayControl.ReplayDir.IsValid.Value)
                Connect();
            else
                Disconnect();
        }

        private bool Connect()
        {
            // When already connected nothing is done, and the current status is left as it is.
            if (Connection.IsConnected()) return true;
            if (!ReplayControl.ReplayDir.IsValid.Value) return false;

            // Marks the device connected, then moves to Standby, the state in which Cycle idles
            // until StartImage.
            deviceConnection.SetConnected();
            status.Value = CameraStatus.Standby;

            return true;
        }

        public void Disconnect()
        {
            if (!Connection.IsConnected()) return;

            status.Value = CameraStatus.NotConnected;
        }

        private void StartImage()
        {
            // Only sets the status; Cycle picks it up on its next run.
            status.Value = CameraStatus.WaitingToStartExposure;
        }

        private void StopImage()
        {
            // An exposure in progress is dropped without advancing the file, because Cycle does
            // nothing in Standby.
            status.Value = CameraStatus.Standby;
        }

        public IRawImage TakeQuickImage(TimeSpan time)
        {
            return null;
        }

        public ISmartToggle StartStopImage { get; private set; }

        public IAmpControl Amplifier
        {
            get { return AmpControlEmpty.Empty; }
        }

        public ICameraGain CameraGain{ get; private set; }
        public ICameraSpecificOptions CameraSpecificOptions
        {
            get { return CameraSpecificOptionsEmpty.Empty; }
        }

        public ICameraColumnRepair ColumnRepair
        {
            get { return CameraColumnRepair.Empty; }
        }

        public ICoolingControl CoolingControl { get; private set; }

        public IDarkModeControl DarkModeControl
        {
            get { return DarkModeControlEmpty.Empty; }
        }

        public IEEPDevice EEPDevice
        {
            get { return EEPDevices.Empty; }
        }

        public IFilterWheel FilterWheel
        {
            get { return FilterWheelEmpty.Empty; }
        }

        public IFirmwareUploader FirmwareUploader
        {
            get { return FirmwareUploaders.Empty; }
        }

        public IGuiderControl GuiderControl
        {
            get { return GuiderControls.Empty; }
        }

        public ICameraShutterControl ShutterControl { get; private set; }

        public IOverlappedExposureControl OverlappedExposureControl
        {
            get { return OverlappedExposureControlEmpty.App; }
        }

        public IPrechargeMonitor PrechargeMonitor
        {
            get { return PrechargeMonitorEmpty.Empty; }
        }

        public IVoltageMonitor VoltageMonitor
        {
            get { return VoltageMonitorEmpty.Empty; }
        }

        public IWindowHeater WindowHeater
        {
            get { return Image.WindowHeater.Empty; }
        }

        public IDemoCamReplayControl ReplayControl { get; private set; }
        public ISetableSmartHandler<bool> IsOn { get; private set; }
        public ISetableSmartHandler<bool> IgnoreExposureTime { get;private set; }
        public ISetableSmartHandler<bool> IsBinning { get; private set; }
        public ISetableSmartHandler<bool> SetExposureSettings { get; private set; }
        public ISetableSmartHandler<bool> SetStackingSettings { get; private set; }
        public ISetableSmartHandler<bool> SaveRawData { get; private set; }
        public ISmartHandler<ushort?> Gain
        {
            get { return gain; }
        }

        public ISmartHandler<ushort?> Offset
        {
            get { return offset; }
        }

        public IPreviewModeControl PreviewModeControl
        {
            get { return PreviewControlEmpty.App; }
        }

        public ISmartHandler<bool> HasFastMode
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISetableSmartHandler<CameraSpeed> CameraSpeed{ get;private set; }
    }
}
