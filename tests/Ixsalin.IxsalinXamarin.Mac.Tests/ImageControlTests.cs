using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Mock;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.Mac;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;
using System.Linq;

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
    
        [Fact]
        public void RightDragSelectsTheCamerasSubframe()
        {
            FormsHost.Start();
            var timing = new TimingHelperMac(10);
            var camera = new GuideCameraMock(timing, string.Empty);

            // As the main page lays it out: the image over the histogram strip.
            var control = new ImageControl();
            var histGrid = new Grid { HeightRequest = 50 };
            var page = new Grid { RowSpacing = 0 };
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            page.Children.Add(control, 0, 0);
            page.Children.Add(histGrid, 0, 1);
            FormsHost.Show(page, 646, 530);
            control.histGrid = histGrid;
            control.buttonFrame = new Frame();
            control.Camera = camera;
            camera.Connect();

            var touch = control.FindByName<Grid>("BackgroundGrid").Children[1].Effects.OfType<TouchEffect>().Single();
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightPressed, new Point(100, 130)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightMoved, new Point(300, 230)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightReleased, new Point(300, 230)));

            // The 640x480 canvas shows the 640x480 sensor: one view point is one sensor pixel.
            Assert.False(camera.Subframe.IsFullFrame.Value);
            Assert.Equal(100, camera.Subframe.X.Value.Value);
            Assert.Equal(200, camera.Subframe.Width.Value.Value);
            Assert.Equal(100, camera.Subframe.Height.Value.Value);

            // A selection off the image goes back to the full frame.
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightPressed, new Point(700, 600)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightMoved, new Point(800, 700)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightReleased, new Point(800, 700)));
            Assert.True(camera.Subframe.IsFullFrame.Value);
        }
}
}
