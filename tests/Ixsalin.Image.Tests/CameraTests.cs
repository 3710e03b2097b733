using System;
using System.IO;
using System.Linq;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Image.Tests
{
    /// <summary>
    /// The camera job through the program's own classes: the imager's camera manager, the camera
    /// holder, the camera, the driver wrapper and the stand-in camera driver.
    /// </summary>
    public class CameraTests : IDisposable
    {
        private readonly string dir;
        private readonly TestTimingHelper timing;
        private readonly ImagerManager imager;

        public CameraTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "CameraTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            timing = new TestTimingHelper();
            imager = new ImagerManager(timing, Ixsalin.Core.ArtemisDLL.Direct, dir, Path.Combine(dir, "MainImager"), "CameraTests",
                new TestComponentFactory(timing), new OSHelperImageStandard(), new IxsalinMemoryMappedFileFactory("CameraTests"));
        }

        public void Dispose()
        {
            imager.Connection.ConnectToggle.DoOff();
            imager.Shutdown();
            Directory.Delete(dir, true);
        }

        private ICamera2 Connect(string name)
        {
            timing.Cycle();
            IDeviceManagerCamera manager = imager.CameraManager;
            manager.SelectedDevice.Value = manager.First(d => d.Name == name);
            // The imager connects its camera through the camera manager, with the other parts
            // set to none.
            imager.Connection.ConnectToggle.DoOn();
            Assert.True(timing.CycleUntil(() => imager.Camera.Status.Value == CameraStatus.Standby));
            Assert.True(imager.Connection.IsConnected());
            return imager.Camera;
        }

        private ICamera2 ConnectStandIn()
        {
            timing.Cycle();
            IDevice device = imager.CameraManager.ElementAt(1);
            Assert.Equal("None", imager.CameraManager.First().Name);
            return Connect(device.Name);
        }

        private static bool HasStarNear(IArray<IImageStar> stars, double x, double y)
        {
            return stars.Any(s => Math.Abs(s.Position.X - x) < 2 && Math.Abs(s.Position.Y - y) < 2);
        }

        [Fact]
        public void TakesSubframeImageBinnedTwoWithStars()
        {
            ICamera2 camera = ConnectStandIn();
            Assert.True(camera.Connection.IsConnected());

            camera.XBin.Value.Value = 2;
            camera.YBin.Value.Value = 2;
            camera.SetSubFrame(100, 50, 800, 600);
            camera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(100);

            IRawImage raw = null;
            IPreFilteredImage shown = null;
            int shownCount = 0;
            camera.ImageGenerated.Updated += image => raw = image;
            // A filter pass from the imager's own set-up, with no image, may still be on its way.
            imager.ImageHistogram.Image.Updated += image =>
            {
                if (image.Image == null)
                {
                    return;
                }
                shown = image;
                shownCount++;
            };
            camera.StartStopImage.Toggle.Perform();
            Assert.True(timing.CycleUntil(() => raw != null));

            Assert.Equal(400, raw.Details.Width);
            Assert.Equal(300, raw.Details.Height);
            Assert.Equal(2, raw.Details.XBin);
            Assert.Equal(100, raw.Details.X);
            Assert.Equal(TimeSpan.FromMilliseconds(100), raw.Details.ExposureTime);
            Assert.Equal(400 * 300, raw.Pixels.NmrPixel);

            // The frame goes on through the processor and the display filter to the histogram.
            // Three bright stars of the stand-in's fixed field, at sensor (480.8, 362.8),
            // (520, 120.8) and (740, 348), are found where the subframe and binning put them.
            Assert.True(timing.CycleUntil(() => shown != null && imager.ImageFilter.Bitmap.Value != null));
            Assert.Equal(400, shown.Image.Details.Width);
            timing.CycleUntil(() => false, 100);
            Assert.Equal(1, shownCount);
            IArray<IImageStar> stars = new StarExtractorBasic().ExtractStars(shown.Image);
            Assert.True(HasStarNear(stars, 190.4, 156.4));
            Assert.True(HasStarNear(stars, 210.0, 35.4));
            Assert.True(HasStarNear(stars, 320.0, 149.0));
        }

        [Fact]
        public void ReadsCameraInfo()
        {
            ICamera2 camera = ConnectStandIn();

            Assert.Equal(1392, camera.NmrPixelsX.Value);
            Assert.Equal(1040, camera.NmrPixelsY.Value);
            Assert.Equal(6.45, camera.PixelMicronsX.Value, 2);
            Assert.Equal("Ixsalin 414ex Sim", camera.Name.Value);
            Assert.Equal("12345", camera.SerialNumber.Value);
            Assert.Equal("Ixsalin", camera.Manufacturer.Value);
            Assert.Equal(CameraColourType.Mono, camera.ColourType.Value);
        }

        [Fact]
        public void CoolingMovesTemperatureTowardSetPoint()
        {
            ICamera2 camera = ConnectStandIn();
            ICoolingControl cooling = camera.CoolingControl;
            Assert.True(cooling.HasCooling.Value);
            double start = cooling.Temperature.Value;
            Assert.InRange(start, -20.0, 20.5);

            cooling.StartCooling(-10);
            Assert.True(timing.CycleUntil(() => cooling.Temperature.Value < start - 0.2));
            Assert.Equal(ArtemisCoolingStatus.Cooling, cooling.Status.Value);

            cooling.WarmUp();
        }

        [Fact]
        public void InternalFilterWheelMovesToTarget()
        {
            ICamera2 camera = ConnectStandIn();
            imager.FilterWheelManager.Type.Value = FilterWheelSource.Internal;
            IFilterWheel wheel = imager.FilterWheel;
            Assert.True(wheel.Connection.IsConnected());
            Assert.Equal(5, wheel.NmrPosition.Value);

            int next = (wheel.Position.Value + 1) % 5;
            wheel.Target.Value = next;
            Assert.True(timing.CycleUntil(() => wheel.Position.Value == next && wheel.State.Value == FilterWheelState.Idle));
            Assert.Equal((ushort)next, camera.Filter.Value);
        }

        [Fact]
        public void MockGuideCameraGivesFrames()
        {
            imager.CameraManager.AllowMockGuider.Value = true;
            ICamera2 camera = Connect("MockGuideCamera");
            Assert.Equal("Mock Guide Camera", camera.Name.Value);

            camera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(50);
            IRawImage raw = null;
            camera.ImageGenerated.Updated += image => raw = image;
            camera.StartStopImage.Toggle.Perform();
            Assert.True(timing.CycleUntil(() => raw != null));
            Assert.Equal(640, raw.Details.Width);
        }

        [Fact]
        public void GuideSettingsHoldingAGuideImagesStarsAreReadByTheNextAutoGuider()
        {
            ICamera2 camera = ConnectStandIn();
            camera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(100);
            string settings = Path.Combine(dir, "GuideImager");
            var guider = new AutoGuider(timing, settings, camera, imager.Guider);
            guider.ManualPulseMS.Value.Value = 700;
            guider.TakeFullImageStartStop.Toggle.Perform();
            Assert.True(timing.CycleUntil(() => guider.ImageStars.Count > 0));
            guider.Shutdown();

            var next = new AutoGuider(timing, settings, camera, imager.Guider);
            Assert.Equal(700, next.ManualPulseMS.Value.Value);
            next.Shutdown();
        }

        [Fact]
        public void ConnectWithNoneSelectedDoesNothing()
        {
            timing.Cycle();
            imager.CameraManager.SelectedDevice.Value = imager.CameraManager.First();
            imager.CameraManager.ConnectDisconnectToggle.DoOn();
            timing.Cycle();

            Assert.Equal("No Camera", imager.Camera.Name.Value);
            Assert.False(imager.Camera.Connection.IsConnected());
        }

        [Fact]
        public void DisconnectedCameraTakesNoImage()
        {
            ICamera2 camera = ConnectStandIn();
            camera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(10);
            camera.Disconnect();
            Assert.False(camera.Connection.IsConnected());

            IRawImage raw = null;
            camera.ImageGenerated.Updated += image => raw = image;
            camera.StartStopImage.Toggle.Perform();
            Assert.False(timing.CycleUntil(() => raw != null, 500));
        }

        [Fact]
        public void ReplayCameraFromTheCameraListGivesTheOnlyFileOfItsFolder()
        {
            string replay = Path.Combine(dir, "Replay");
            Directory.CreateDirectory(replay);
            var pixels = TestFrames.StarField(TestFrames.Size, TestFrames.Size, 500, 1.2, 20000, 30, 28);
            FITSParser.SaveFitsFile(Path.Combine(replay, "Light 001.fit"), new FITSHeader(TestFrames.Details(), false), pixels, false);

            var list = new CameraList(timing, false);
            var camera = (DemoCam)list.CreateFirstOfType(CameraType.Demo);
            camera.SetImageDirectory(replay);
            camera.IgnoreExposureTime = true;
            IRawImage raw = null;
            camera.ImageGenerated.Updated += image => raw = image;
            camera.TakeImage(new ExposureParams(TimeSpan.FromSeconds(1), 1));

            Assert.True(timing.CycleUntil(() => raw != null, 2000));
            Assert.Equal(pixels[28 * TestFrames.Size + 30], raw.Pixels[30, 28]);
            list.Shutdown();
        }

        [Fact]
        public void FirmwareAndEEPROMPasswordRefused()
        {
            ICamera2 camera = ConnectStandIn();

            ArtemisError error;
            Assert.False(camera.FirmwareUploader.UploadFirmware(Path.Combine(dir, "firmware.bin"), out error));
            Assert.Equal(ArtemisError.InvalidPassword, error);
            Assert.Equal(ArtemisError.InvalidPassword, camera.EEPDevice.WriteToEEPROM(0, new SimpleArray<byte>()));
        }
    }
}
