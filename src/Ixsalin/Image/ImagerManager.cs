/*
 * Builds and wires the whole imaging side: managers for camera, filter wheel, focuser and guider,
 * plus the auto-focuser, auto-guider, auto-saver, image processor, display filter, histogram and
 * sequencer. Camera frames go to the processor, whose processed images go both to the auto-focuser
 * and auto-guider and to the display filter. One connection switches every device on or off
 * together and succeeds only if each chosen device connects. The camera's current filter is kept
 * in step with the filter wheel position.
 */
#region using

using System;
using System.Text;
using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public class ImagerManager : BaseListener, IImagerManager, IImager
    {
        public ImagerManager(ITimingHelper timing, IArtemisDLL dll,
            string dataDir, string settingsDir, string appName,
            IComponentFactory componentFactory, IOSHelperImage osHelper,
            IIxsalinMemoryMappedFileFactory mmfFactory,
            ICamera2 mainImager = null)
        {
            // Connect and Disconnect below run when this combined connection is toggled.
            this.connection = new DeviceConnection(this.Connect, this.Disconnect);

            // One stream writer is shared by the camera manager and the auto-saver.
            var fsw = this.AddChild(new FastModeStreamWriter(timing, dataDir, AVICreator.App));
            this.CameraManager = this.AddChild(new DeviceManagerCamera(timing, settingsDir, dll, false, fsw));
            // The managers are created first because the Camera, FilterWheel, Focuser and Guider
            // properties used further down read through them.
            this.FilterWheelManager = this.AddChild(new FilterWheelManager(timing, settingsDir, dll, this.CameraManager.Camera));
            this.FocuserManager = this.AddChild(componentFactory.CreateFocuserManager(timing, settingsDir));
            this.GuiderManager = this.AddChild(
                componentFactory.CreateGuiderControlManager(timing, this.CameraManager.Camera, settingsDir));

            this.autoFocuser = this.AddChild(
                new AutoFocuser(timing, settingsDir, this.Focuser, this.Camera, mmfFactory));
            // mainImager is passed on to the auto-guider and is null by default.
            this.autoGuider = this.AddChild(
                new AutoGuider(timing, settingsDir, this.Camera, this.Guider, mainImager));
            this.AutoSaver = this.AddChild(new ImageAutoSaver(timing, this.Camera, settingsDir,
                appName, fsw));
            this.imageProcessor = this.AddChild(
                new ImageProcessor(timing, new AutoSaverBase(), this.CameraManager.Camera.CameraSpecificOptions.ExposureSpeed, mmfFactory));
            this.imageFilter = this.AddChild(new ImageFilter(timing, osHelper, null, mmfFactory,
                BitmapType.WritableBitmap));

            // The histogram reads from the display filter created just above, so it must come
            // after it.
            this.ImageHistogram = new ImageHistogram(this.imageFilter);

            this.SequenceManager = this.AddChild(new SequenceManager(settingsDir));
            // Receives the camera, filter wheel and the sequence manager's sequence, so the
            // sequence manager is created first.
            this.Sequencer = this.AddChild(new Sequencer2(timing, this.Camera, this.FilterWheel, this.SequenceManager.Sequence));

            // Display settings start with automatic ranging using the Medium calculator.
            this.imageSettings = new ImageSettings(this.imageFilter.Filters);
            this.imageSettings.AutoRange.Value = true;
            this.imageSettings.AutoRangeType.Value = AutoRangeCalculatorType.Medium;

            // Raw camera frames feed the processor; its output then fans out through the two
            // listeners below.
            this.AddListen(this.Camera.ImageGenerated, (image) =>
            {
                this.imageProcessor.Update(image);
            });

            // Each processed image goes to the auto-focuser and auto-guider and, through the next
            // listener, to the display filter.
            this.AddListen(this.imageProcessor.Image, (image) => this.OnImageProcessed(image), false);

            this.AddListen(this.imageProcessor.Image, (image) =>
            {
                this.imageFilter.Update(image);
            }, false);

            this.exposureSettings = new ExposureSettings(this.Camera);
            this.exposureSettings.UseExtraLongExposure.Value = true;
            this.imageControlSettings = new ImageControlSettings();

            // The camera's filter is rechecked whenever the camera or wheel connects or
            // disconnects, and whenever the wheel reports a new position.
            this.AddListen(this.Camera.Connection.IsConnected, this.AssertCameraFilter, false);
            this.AddListen(this.FilterWheel.Connection.IsConnected, this.AssertCameraFilter, false);
            this.AddListen(this.FilterWheel.Position, this.AssertCameraFilter, false);
        }

        public IDeviceConnection Connection
        {
            get { return this.connection; }
        }

        public IDeviceManagerCamera CameraManager { get; private set; }

        public IFilterWheelManager FilterWheelManager { get; private set; }

        public IFocuserManager FocuserManager { get; private set; }

        public IGuiderControlManager GuiderManager { get; private set; }

        public ICamera2 Camera
        {
            get { return this.CameraManager.Camera; }
        }

        public IFilterWheel FilterWheel
        {
            get { return this.FilterWheelManager.FilterWheel; }
        }

        public IFocuser Focuser
        {
            get { return this.FocuserManager.Focuser; }
        }

        public IAutoFocuser AutoFocuser
        {
            get { return this.autoFocuser; }
        }

        public IGuiderControl Guider
        {
            get { return this.GuiderManager.GuideControl; }
        }

        public IAutoGuider AutoGuider
        {
            get { return this.autoGuider; }
        }

        public IImageAutoSaver AutoSaver { get; private set; }

        public IImageFilter ImageFilter
        {
            get { return this.imageFilter; }
        }

        public IImageHistogram ImageHistogram { get; private set; }

        public ISequenceManager SequenceManager { get; private set; }

        public ISequencer2 Sequencer { get; private set; }

        public IExposureSettings ExposureSettings
        {
            get { return this.exposureSettings; }
        }

        public IImageSettings ImageSettings
        {
            get { return this.imageSettings; }
        }

        public IImageControlSettings ImageControlSettings
        {
            get { return this.imageControlSettings; }
        }

        /// <summary>
        /// Switches each device on in turn, then checks them; a device whose source is set to none
        /// counts as connected. If any check fails, the failure text is built line by line from the
        /// messages CheckConnected returns for each connection that reports not connected.
        /// </summary>
        private void Connect()
        {
            var cc = this.Camera.Connection;
            var fwc = this.FilterWheel.Connection;
            var fc = this.Focuser.Connection;
            var gc = this.Guider.Connection;

            this.CameraManager.ConnectDisconnectToggle.DoOn();
            this.FilterWheelManager.ConnectDisconnectToggle.DoOn();
            fc.ConnectToggle.DoOn();
            gc.ConnectToggle.DoOn();

            if (this.CameraIsOK() & this.FilterWheelIsOK() & this.FocuserIsOK() && this.GuiderIsOK())
            {
                this.connection.SetConnected();
            }
            else
            {
                var sb = new StringBuilder();
                string text;

                if (!cc.CheckConnected("Camera", out text))
                {
                    sb.AppendLine(text);
                }

                if (!fwc.CheckConnected("Filterwheel", out text))
                {
                    sb.AppendLine(text);
                }

                if (!fc.CheckConnected("Focuser", out text))
                {
                    sb.AppendLine(text);
                }

                if (!gc.CheckConnected("Guider", out text))
                {
                    sb.AppendLine(text);
                }

                this.connection.SetFailedToConnect(sb.ToString());
            }
        }

        /// <summary>
        /// Turns every device off and always reports this connection as disconnected.
        /// </summary>
        private void Disconnect()
        {
            this.CameraManager.ConnectDisconnectToggle.DoOff();
            this.FilterWheelManager.ConnectDisconnectToggle.DoOff();
            this.FocuserManager.Focuser.Connection.ConnectToggle.DoOff();
            this.GuiderManager.GuideControl.Connection.ConnectToggle.DoOff();

            this.connection.SetDisconnected();
        }

        /// <summary>
        /// A camera named "No Camera" counts as fine, so connecting can succeed without a real
        /// camera.
        /// </summary>
        private bool CameraIsOK()
        {
            if (this.Camera.Name.Value == "No Camera")
            {
                return true;
            }

            return this.CameraManager.Camera.Connection.IsConnected();
        }

        /// <summary>
        /// As in the focuser and guider checks below, a source of None counts as OK without
        /// checking the device.
        /// </summary>
        private bool FilterWheelIsOK()
        {
            if (this.FilterWheelManager.Type.Value == FilterWheelSource.None)
            {
                return true;
            }

            return this.FilterWheel.Connection.IsConnected();
        }

        private bool FocuserIsOK()
        {
            if (this.FocuserManager.Type.Value == FocuserType.None)
            {
                return true;
            }

            return this.Focuser.IsConnected();
        }

        private bool GuiderIsOK()
        {
            if (this.GuiderManager.Type.Value == GuiderControlSource.None)
            {
                return true;
            }

            return this.Guider.Connection.IsConnected();
        }

        /// <summary>
        /// Both consumers receive every processed image.
        /// </summary>
        private void OnImageProcessed(IImage image)
        {
            this.autoFocuser.SetLatestImage(image);
            this.autoGuider.SetLatestImage(image);
        }

        /// <summary>
        /// With the wheel disconnected, the camera's filter is cleared to null; otherwise it is set
        /// to the wheel position, so position 3 gives filter 3.
        /// </summary>
        private void AssertCameraFilter()
        {
            if (!this.FilterWheel.Connection.IsConnected())
            {
                this.Camera.Filter.Value = null;
                return;
            }

            this.Camera.Filter.Value = (ushort)this.FilterWheel.Position.Value;
        }

        private DeviceConnection connection;
        private ExposureSettings exposureSettings;
        private ImageControlSettings imageControlSettings;
        private AutoFocuser autoFocuser;
        private AutoGuider autoGuider;
        private ImageFilter imageFilter;
        private ImageProcessor imageProcessor;
        private ImageSettings imageSettings;
    }
}
