using System;
using System.IO;
using System.Linq;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Image.Tests
{
    /// <summary>
    /// The camera job through the program's own classes, down to the stand-in camera driver.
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
            imager.CameraManager.ConnectDisconnectToggle.DoOff();
            Directory.Delete(dir, true);
        }

        private IDevice FindCamera()
        {
            timing.Cycle();
            return imager.CameraManager.FirstOrDefault(d => d.Name != "None" && d.Name != "MockGuideCamera");
        }

        [Fact]
        public void TakesSubframeImageBinnedTwoWithStars()
        {
            IDevice device = FindCamera();
            Assert.NotNull(device);
            Assert.Equal("None", imager.CameraManager.First().Name);

            imager.CameraManager.SelectedDevice.Value = device;
            imager.CameraManager.ConnectDisconnectToggle.DoOn();
            ICamera2 camera = imager.Camera;
            Assert.True(timing.CycleUntil(() => camera.Status.Value == CameraStatus.Standby));
            Assert.True(camera.Connection.IsConnected());

            camera.XBin.Value.Value = 2;
            camera.YBin.Value.Value = 2;
            camera.Subframe.X.Value.Value = 100;
            camera.Subframe.Y.Value.Value = 50;
            camera.Subframe.Width.Value.Value = 800;
            camera.Subframe.Height.Value.Value = 600;
            camera.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(100);

            IRawImage raw = null;
            IPreFilteredImage shown = null;
            camera.ImageGenerated.Updated += image => raw = image;
            imager.ImageHistogram.Image.Updated += image => shown = image;
            camera.StartStopImage.DoOn();
            Assert.True(timing.CycleUntil(() => raw != null));

            Assert.Equal(400, raw.Details.Width);
            Assert.Equal(300, raw.Details.Height);
            Assert.Equal(2, raw.Details.XBin);
            Assert.Equal(400 * 300, raw.Pixels.NmrPixel);
        }
    }
}
