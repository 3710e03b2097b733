using System;
using Ixsalin.Core;

namespace Ixsalin.Image.Mock
{
    /// <summary>
    /// Simulated guide camera. Its frames show the image file, or a generated star field, shifted
    /// by a drift of PixelsPerSecond along x since connecting, and moved back by the pulses sent
    /// to its guider control, so guiding can be run without hardware.
    /// </summary>
    public class GuideCameraMock : Camera2Base, ICamera2
    {
        private const int Width = 640;
        private const int Height = 480;
        private const int NmrStars = 40;

        public GuideCameraMock(ITimingHelper timing, string settingsDir)
            : base(timing)
        {
            this.timing = timing;
            this.Settings = new GuideCameraMockSettings();
            this.guider = new GuideCameraMockGuider(timing);
            this.startStopImage = new SmartToggle(StartImage, "Start Image", StopImage, "Stop Image");
            this.random = new Random(1);

            name.Value = "Mock Guide Camera";
            manufacturer.Value = "Ixsalin";
            description.Value = "Mock Guide Camera";
            colourType.Value = CameraColourType.Mono;
            pixelMicronsX.Value = 5.2;
            pixelMicronsY.Value = 5.2;

            this.CoolingControl = EmptyCreator.Create<ICoolingControl>();
            this.ShutterControl = EmptyCreator.Create<ICameraShutterControl>();
            this.CameraGain = EmptyCreator.Create<ICameraGain>();

            AddRepeat(Cycle, "GuideCameraMock-Cycle");
        }

        /// <summary>
        /// Loads the sky from the image file, or makes the star field, and starts the drift.
        /// </summary>
        public void Connect()
        {
            LoadSky();

            nPixelsX.Value = this.skyWidth;
            nPixelsY.Value = this.skyHeight;
            subframe.SetCamera(this.skyWidth, this.skyHeight);

            this.driftStart = this.timing.GetTime();
            this.guider.Connection.ConnectToggle.DoOn();
            deviceConnection.SetConnected();
            status.Value = CameraStatus.Standby;
        }

        public void Disconnect()
        {
            if (!Connection.IsConnected())
            {
                return;
            }

            this.guider.Connection.ConnectToggle.DoOff();
            deviceConnection.SetDisconnected();
            status.Value = CameraStatus.NotConnected;
            this.startStopImage.SetIsOn(false);
        }

        private void LoadSky()
        {
            string file = this.Settings.ImageFile.Value;
            if (!string.IsNullOrEmpty(file) && System.IO.File.Exists(file))
            {
                IImageDetails details;
                ImageType? imageType;
                if (FITSParser.GetImageDetails(file, out details, out this.sky, out imageType))
                {
                    this.skyWidth = details.Width;
                    this.skyHeight = details.Height;
                    return;
                }
            }

            this.sky = null;
            this.skyWidth = Width;
            this.skyHeight = Height;
            this.stars = new double[NmrStars, 3];
            for (int i = 0; i < NmrStars; i++)
            {
                this.stars[i, 0] = this.random.NextDouble() * Width;
                this.stars[i, 1] = this.random.NextDouble() * Height;
                this.stars[i, 2] = 2000 + (this.random.NextDouble() * 30000);
            }
        }

        private void Cycle()
        {
            switch (status.Value)
            {
                case CameraStatus.WaitingToStartExposure:
                    exposureStartTime.Value = this.timing.GetTime();
                    exposureEndTime.Value = exposureStartTime.Value.Add(exposureTime.Value.Value);
                    status.Value = CameraStatus.TakingImage;
                    break;
                case CameraStatus.TakingImage:
                    if (this.timing.GetTime() < exposureEndTime.Value)
                    {
                        return;
                    }

                    FireImageGenerated(CreateImage());

                    if (exposureMode.Value == CameraExposureMode.LiveStream)
                    {
                        status.Value = CameraStatus.WaitingToStartExposure;
                    }
                    else
                    {
                        status.Value = CameraStatus.Standby;
                        this.startStopImage.SetIsOn(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Renders the subframe, binned, with the sky moved by the drift less the guide pulses.
        /// </summary>
        private IRawImage CreateImage()
        {
            double guideX, guideY;
            this.guider.GetOffset(out guideX, out guideY);
            double seconds = (exposureEndTime.Value - this.driftStart).TotalSeconds;
            double shiftX = (this.Settings.PixelsPerSecond.Value.Value * seconds) + guideX;
            double shiftY = guideY;

            int binX = Math.Max(1, XBin.Value.Value);
            int binY = Math.Max(1, YBin.Value.Value);
            int x0 = subframe.X.Value.Value;
            int y0 = subframe.Y.Value.Value;
            int w = Math.Max(1, subframe.Width.Value.Value / binX);
            int h = Math.Max(1, subframe.Height.Value.Value / binY);
            double scale = Math.Min(1.0, exposureTime.Value.Value.TotalSeconds);

            var pixels = new ushort[w * h];
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    double value = 0;
                    for (int by = 0; by < binY; by++)
                    {
                        for (int bx = 0; bx < binX; bx++)
                        {
                            value += SkyAt(x0 + (i * binX) + bx - shiftX, y0 + (j * binY) + by - shiftY, scale);
                        }
                    }
                    value += 500 + (this.random.NextDouble() * 40);
                    pixels[(j * w) + i] = (ushort)Math.Min(ushort.MaxValue, value);
                }
            }

            var details = new ImageDetails(x0, y0, w, h, binX, binY,
                pixelMicronsX.Value, pixelMicronsY.Value,
                exposureTime.Value.Value,
                this.timing.GetTime(),
                0, 0, Gain.Value, Offset.Value, null, null, null);

            return new RawImage(details, ImageType.Mono, pixels, BinningInfo.Standard);
        }

        /// <summary>
        /// The sky at a point: the image file by bilinear interpolation, or the sum of the
        /// generated stars as Gaussians of 1.5 pixels sigma.
        /// </summary>
        private double SkyAt(double x, double y, double scale)
        {
            if (this.sky != null)
            {
                int ix = (int)Math.Floor(x);
                int iy = (int)Math.Floor(y);
                if (ix < 0 || iy < 0 || ix + 1 >= this.skyWidth || iy + 1 >= this.skyHeight)
                {
                    return 0;
                }

                double fx = x - ix;
                double fy = y - iy;
                int k = (iy * this.skyWidth) + ix;
                return ((this.sky[k] * (1 - fx)) + (this.sky[k + 1] * fx)) * (1 - fy) +
                    ((this.sky[k + this.skyWidth] * (1 - fx)) + (this.sky[k + this.skyWidth + 1] * fx)) * fy;
            }

            double sum = 0;
            for (int s = 0; s < NmrStars; s++)
            {
                double dx = x - this.stars[s, 0];
                double dy = y - this.stars[s, 1];
                double r2 = (dx * dx) + (dy * dy);
                if (r2 < 100)
                {
                    sum += this.stars[s, 2] * scale * Math.Exp(-r2 / (2 * 1.5 * 1.5));
                }
            }
            return sum;
        }

        private void StartImage()
        {
            if (!Connection.IsConnected())
            {
                this.startStopImage.SetIsOn(false);
                return;
            }

            status.Value = CameraStatus.WaitingToStartExposure;
        }

        private void StopImage()
        {
            if (Connection.IsConnected())
            {
                status.Value = CameraStatus.Standby;
            }
        }

        /// <summary>
        /// Renders one frame straight away with the current settings.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time)
        {
            return CreateImage();
        }

        public GuideCameraMockSettings Settings { get; private set; }

        public ISmartToggle StartStopImage
        {
            get { return this.startStopImage; }
        }

        public IAmpControl Amplifier
        {
            get { return AmpControlEmpty.Empty; }
        }

        public ICameraGain CameraGain { get; private set; }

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
            get { return this.guider; }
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

        public IPreviewModeControl PreviewModeControl
        {
            get { return PreviewControlEmpty.App; }
        }

        public IVoltageMonitor VoltageMonitor
        {
            get { return VoltageMonitorEmpty.Empty; }
        }

        public IWindowHeater WindowHeater
        {
            get { return Ixsalin.Image.WindowHeater.Empty; }
        }

        private ITimingHelper timing;
        private GuideCameraMockGuider guider;
        private SmartToggle startStopImage;
        private Random random;
        private DateTime driftStart;
        private ushort[] sky;
        private int skyWidth;
        private int skyHeight;
        private double[,] stars;
    }
}
