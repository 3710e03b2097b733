using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Mock;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.Mac;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace Ixsalin.IxsalinXamarin.Mac.Tests
{
    public class ImageControlTests
    {
        [Fact]
        public void PaintsTheImageFiltersImageIntoItsCanvas()
        {
            FormsHost.Start();
            var timing = new TimingHelperMac(10);
            timing.Start();
            var mmf = new IxsalinMemoryMappedFileFactory("DuskControlTests");
            var filter = new ImageFilter(timing, new OSHelperImageStandard(), null, mmf, BitmapType.WritableBitmap);
            var camera = new GuideCameraMock(timing, string.Empty);

            var control = FormsHost.Show(new ImageControl(), 640, 480);
            control.Camera = camera;
            control.ImageFilter = filter;
            camera.Connect();

            // The sensor's 640x480 frame: its left half dark, its right half bright.
            int width = camera.NmrPixelsX.Value, height = camera.NmrPixelsY.Value;
            var pixels = new ushort[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (ushort)(i % width < width / 2 ? 0 : 65535);
            }

            var details = new ImageDetails(0, 0, width, height, 1, 1, 5.2, 5.2, System.TimeSpan.FromSeconds(1), timing.GetTime(), 0, 0);
            filter.Update(new MonoImage(details, new PixelList(pixels, width, height)));

            var canvas = control.FindByName<SKCanvasView>("MainCanvas");
            SKBitmap painted = null;
            canvas.PaintSurface += (sender, e) =>
            {
                using (SKImage image = e.Surface.Snapshot())
                {
                    painted = SKBitmap.FromImage(image);
                }
            };

            // A quarter and three quarters of the way across, half way down the canvas.
            bool drawn = FormsHost.RunUntil(() => painted != null
                && painted.GetPixel(painted.Width / 4, painted.Height / 2).Alpha == 255
                && painted.GetPixel(painted.Width * 3 / 4, painted.Height / 2).Red == 255);

            Assert.True(drawn, "the image was not painted");
            SKColor left = painted.GetPixel(painted.Width / 4, painted.Height / 2);
            SKColor right = painted.GetPixel(painted.Width * 3 / 4, painted.Height / 2);
            Assert.Equal(new SKColor(0, 0, 0, 255), left);
            Assert.Equal(new SKColor(255, 255, 255, 255), right);
            timing.Stop();
        }
    }
}
