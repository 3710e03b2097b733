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
    public class ImageControlTests : System.IDisposable
    {
        TimingHelperMac timing;
        ImageFilter filter;
        GuideCameraMock camera;
        ImageControl control;
        SKBitmap painted;
        System.EventHandler<SKPaintSurfaceEventArgs> watched;

        /// <summary>
        /// An image control on the main page's bindings: a connected camera, and an image filter
        /// given the camera's 640x480 frame, its left half dark and its right half bright.
        /// </summary>
        void ShowImage()
        {
            FormsHost.Start();
            timing = new TimingHelperMac(10);
            timing.Start();
            filter = new ImageFilter(timing, new OSHelperImageStandard(), null, new IxsalinMemoryMappedFileFactory("DuskControlTests"), BitmapType.WritableBitmap);
            camera = new GuideCameraMock(timing, string.Empty);

            control = FormsHost.Show(new ImageControl(), 640, 480);
            control.buttonFrame = new Frame();
            control.Settings = new ImageControlSettings();
            control.Camera = camera;
            control.ImageFilter = filter;
            camera.Connect();

            int width = camera.NmrPixelsX.Value, height = camera.NmrPixelsY.Value;
            var pixels = new ushort[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (ushort)(i % width < width / 2 ? 0 : 65535);
            }

            var details = new ImageDetails(0, 0, width, height, 1, 1, 5.2, 5.2, System.TimeSpan.FromSeconds(1), timing.GetTime(), 0, 0);
            filter.Update(new MonoImage(details, new PixelList(pixels, width, height)));

            Watch("MainCanvas");
            // A quarter and three quarters of the way across, half way down the canvas.
            Assert.True(PaintedUntil(() => Pixel(0.25, 0.5).Alpha == 255 && Pixel(0.75, 0.5).Red == 255), "the image was not painted");
        }

        /// <summary>
        /// Keeps what the named canvas paints from now on (and no longer what another one does).
        /// </summary>
        public void Dispose()
        {
            timing?.Stop();
            filter?.Shutdown();
        }

        void Watch(string canvasName)
        {
            foreach (SKCanvasView canvas in control.Descendants().OfType<SKCanvasView>())
            {
                canvas.PaintSurface -= watched;
            }

            painted = null;
            watched = (sender, e) =>
            {
                using (SKImage image = e.Surface.Snapshot())
                {
                    painted = SKBitmap.FromImage(image);
                }
            };
            control.FindByName<SKCanvasView>(canvasName).PaintSurface += watched;
        }

        bool PaintedUntil(System.Func<bool> done)
        {
            return FormsHost.RunUntil(() => painted != null && done());
        }

        SKColor Pixel(double x, double y)
        {
            return painted.GetPixel((int)(painted.Width * x), (int)(painted.Height * y));
        }

        [Fact]
        public void PaintsTheImageFiltersImageIntoItsCanvas()
        {
            ShowImage();

            Assert.Equal(new SKColor(0, 0, 0, 255), Pixel(0.25, 0.5));
            Assert.Equal(new SKColor(255, 255, 255, 255), Pixel(0.75, 0.5));
        }

        [Fact]
        public void LeftDragPansTheImage()
        {
            ShowImage();
            var touch = control.FindByName<Grid>("BackgroundGrid").Children[1].Effects.OfType<TouchEffect>().Single();

            // Dragged a sixth of the way right: the dark half now reaches past the middle and
            // the left edge is bare.
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftPressed, new Point(200, 200)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftMoved, new Point(200 + painted.Width / 6, 200)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftReleased, new Point(200 + painted.Width / 6, 200)));

            Assert.True(PaintedUntil(() => Pixel(0.05, 0.5).Alpha == 0), "the image did not move");
            Assert.Equal(new SKColor(0, 0, 0, 255), Pixel(0.6, 0.5));
            Assert.Equal(new SKColor(255, 255, 255, 255), Pixel(0.9, 0.5));
            Assert.True(control.buttonFrame.IsVisible);
        }

        [Fact]
        public void ShowsTheCrosshairTheSettingsAskFor()
        {
            ShowImage();
            SKColor red = new SKColor(255, 0, 0, 255);

            // On the screen: drawn on the overlay canvas, at its centre.
            Watch("CrosshairCanvas");
            control.Settings.CrosshairMode.Value = CrosshairMode.Screen;
            Assert.True(PaintedUntil(() => Pixel(0.5, 0.25) == red), "no screen crosshair");
            Assert.Equal(red, Pixel(0.25, 0.5));

            // On the image: drawn over the image, on the bright half too.
            Watch("MainCanvas");
            control.Settings.CrosshairMode.Value = CrosshairMode.Image;
            Assert.True(PaintedUntil(() => Pixel(0.75, 0.5) == red), "no image crosshair");
            Assert.Equal(red, Pixel(0.5, 0.25));

            control.Settings.CrosshairMode.Value = CrosshairMode.None;
            Assert.True(PaintedUntil(() => Pixel(0.75, 0.5) != red), "the crosshair stayed");
        }

        [Fact]
        public void RightDragSelectsTheCamerasSubframe()
        {
            var touch = ShowOnMainPage(530);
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

        [Fact]
        public void RightDragAfterMovingTheImageSelectsTheCamerasSubframe()
        {
            // A taller page than the sensor: the 640x480 image sits 100 points down a 640x680
            // canvas.
            var touch = ShowOnMainPage(730);
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftPressed, new Point(300, 300)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftMoved, new Point(300, 320)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftReleased, new Point(300, 320)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightPressed, new Point(100, 350)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightMoved, new Point(300, 250)));
            touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.RightReleased, new Point(300, 250)));

            Assert.False(camera.Subframe.IsFullFrame.Value);
            Assert.Equal(100, camera.Subframe.X.Value.Value);
            Assert.Equal(80, camera.Subframe.Y.Value.Value);
            Assert.Equal(200, camera.Subframe.Width.Value.Value);
            Assert.Equal(100, camera.Subframe.Height.Value.Value);
        }

        /// <summary>
        /// The control as the main page lays it out, the image over the histogram strip, on a
        /// 646 point wide page, showing a connected camera; returns its canvas's touch effect.
        /// </summary>
        TouchEffect ShowOnMainPage(double pageHeight)
        {
            FormsHost.Start();
            camera = new GuideCameraMock(new TimingHelperMac(10), string.Empty);

            control = new ImageControl();
            var histGrid = new Grid { HeightRequest = 50 };
            var page = new Grid { RowSpacing = 0 };
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            page.Children.Add(control, 0, 0);
            page.Children.Add(histGrid, 0, 1);
            FormsHost.Show(page, 646, pageHeight);
            control.histGrid = histGrid;
            control.buttonFrame = new Frame();
            control.Camera = camera;
            camera.Connect();

            return control.FindByName<Grid>("BackgroundGrid").Children[1].Effects.OfType<TouchEffect>().Single();
        }
    }
}
