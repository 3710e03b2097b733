using System;
using System.Linq;
using SkiaSharp;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.IxsalinXamarin.Mac.Controls.Histogram;
using Ixsalin.Mac;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace Ixsalin.IxsalinXamarin.Mac.Tests
{
    public class HistogramTests : IDisposable
    {
        TimingHelperMac timing;
        ImageFilter imageFilter;

        /// <summary>
        /// The image filter and its histogram, joined as the imager manager joins them.
        /// </summary>
        ImageHistogram CreateHistogram(out ImageFilter filter)
        {
            FormsHost.Start();
            timing = new TimingHelperMac(10);
            timing.Start();
            filter = imageFilter = new ImageFilter(timing, new OSHelperImageStandard(), null, new IxsalinMemoryMappedFileFactory("DuskControlTests"), BitmapType.WritableBitmap);
            return new ImageHistogram(filter);
        }

        public void Dispose()
        {
            timing?.Stop();
            imageFilter?.Shutdown();
        }

        [Fact]
        public void DrawsTheHistogramOfTheFiltersImage()
        {
            IImageHistogram histogram = CreateHistogram(out ImageFilter filter);
            var viewer = FormsHost.Show(new ImageHistogramViewer(), 400, 100);
            viewer.ImageHistogram = histogram;
            SKBitmap painted = null;
            viewer.FindByName<SKCanvasView>("MainCanvas").PaintSurface += (sender, e) =>
            {
                using (SKImage image = e.Surface.Snapshot())
                {
                    painted = SKBitmap.FromImage(image);
                }
            };

            // Every pixel at 5000: one peak, on the log axis from 200 to 65535 a little past the
            // middle ((ln 5000 - ln 200) / (ln 65535 - ln 200) = 0.56).
            var pixels = new ushort[64 * 48];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = 5000;
            }

            var details = new ImageDetails(0, 0, 64, 48, 1, 1, 5.2, 5.2, TimeSpan.FromSeconds(1), DateTime.Now, 0, 0);
            filter.Update(new MonoImage(details, new PixelList(pixels, 64, 48)));

            SKColor curve = SKColors.White;
            Func<double, bool> peakAt = (from) => Enumerable.Range((int)(painted.Width * from), painted.Width / 10)
                .Any(x => painted.GetPixel(x, 1) == curve);
            Assert.True(FormsHost.RunUntil(() => painted != null && peakAt(0.5)), "no peak drawn");
            Assert.False(peakAt(0.2));
            Assert.False(peakAt(0.7));
        }

        [Fact]
        public void DraggingTheBlackLineSetsTheBlackLevel()
        {
            IImageHistogram histogram = CreateHistogram(out _);
            var viewer = FormsHost.Show(new ImageHistogramViewer(), 400, 100);
            viewer.ImageHistogram = histogram;
            FormsHost.RunUntil(() => true);

            var grid = viewer.FindByName<Grid>("MainGrid");
            var canvas = viewer.FindByName<SKCanvasView>("MainCanvas");
            var touch = grid.Effects.OfType<TouchEffect>().Single();
            // Pointer positions three quarters and then nine tenths of the way across the
            // histogram, half way up, given as the viewer takes them (from its own and its
            // canvas's offsets and margins, and its 17-point axis margin).
            double left = viewer.X + canvas.X + viewer.Margin.Left + canvas.Margin.Left + 17;
            double y = viewer.Height - canvas.Y - grid.Height / 2;
            int black = histogram.PixelStretcher.Black.Value.Value;
            int white = histogram.PixelStretcher.White.Value.Value;

            touch.OnTouchAction(grid, new TouchActionEventArgs(TouchActionType.LeftPressed, new Point(left + canvas.Width * 0.75, y)));
            int pressed = histogram.PixelStretcher.Black.Value.Value;
            touch.OnTouchAction(grid, new TouchActionEventArgs(TouchActionType.LeftMoved, new Point(left + canvas.Width * 0.9, y)));
            touch.OnTouchAction(grid, new TouchActionEventArgs(TouchActionType.LeftReleased, new Point(left + canvas.Width * 0.9, y)));
            int moved = histogram.PixelStretcher.Black.Value.Value;
            touch.OnTouchAction(grid, new TouchActionEventArgs(TouchActionType.LeftMoved, new Point(left + canvas.Width * 0.5, y)));

            Assert.True(pressed > black, $"black {black} -> {pressed} on press");
            Assert.True(moved > pressed, $"black {pressed} -> {moved} on drag");
            // The level under the pointer on the log axis from 200 to 65535.
            double expected = 200 * Math.Pow(65535 / 200.0, 0.9);
            Assert.InRange(moved, expected * 0.99, expected * 1.01);
            Assert.Equal(moved, histogram.PixelStretcher.Black.Value.Value);
            Assert.Equal(white, histogram.PixelStretcher.White.Value.Value);
        }

        [Fact]
        public void FineControlStepsTheChosenLevel()
        {
            IImageHistogram histogram = CreateHistogram(out _);
            var fine = FormsHost.Show(new ImageHistogramFineControl(), 200, 100);
            fine.PixelStretcher = histogram.PixelStretcher;
            IPixelStretcher stretcher = histogram.PixelStretcher;
            int black = stretcher.Black.Value.Value;
            int white = stretcher.White.Value.Value;

            var range = fine.FindByName<SmartRangeIntControl>("rangeControl");
            range.FindByName<IxsalinButtonImage>("upButton").Tap();
            Assert.Equal(black + 1, stretcher.Black.Value.Value);

            ((IButtonController)fine.FindByName<IxsalinToggleImage>("white")).SendClicked();
            range.FindByName<IxsalinButtonImage>("downButton").Tap();
            range.FindByName<IxsalinButtonImage>("downButton").Tap();
            Assert.Equal(white - 2, stretcher.White.Value.Value);
            Assert.Equal(black + 1, stretcher.Black.Value.Value);
        }

        [Fact]
        public void ControlViewAdjustsTheChosenColourChannel()
        {
            IImageHistogram histogram = CreateHistogram(out _);
            var view = FormsHost.Show(new ImageHistogramViewerControlView(), 400, 100);
            view.BindingContext = new Dusk.Core.VM.ImageHistogramViewerControlVM(histogram.ImageHistogramControl);
            IColourBalance balance = histogram.ColourBalance;

            ((IButtonController)view.FindByName<IxsalinToggleImage>("Green")).SendClicked();
            var offset = view.Descendants().OfType<SmartRangeDoubleControl>().First();
            var stretch = view.Descendants().OfType<SmartRangeDoubleControl>().Last();
            offset.FindByName<IxsalinButtonImage>("upButton").Tap();
            stretch.FindByName<IxsalinButtonImage>("downButton").Tap();

            Assert.Equal(ImageHistogramViewerMode.Green, histogram.ImageHistogramControl.Mode.Value);
            Assert.Equal(2, balance.GreenOffset.Value.Value);
            Assert.Equal(0.99, balance.GreenStretch.Value.Value, 6);
            Assert.Equal(0, balance.RedOffset.Value.Value);
            Assert.Equal(1, balance.BlueStretch.Value.Value);
        }
    }
}
