using System;
using System.Linq;
using Dusk.Core.VM;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.IxsalinXamarin.Mac.Controls.Histogram;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace Dusk.Tests
{
    public class DisplayTests
    {
        [Fact]
        public void ImageShowsInTheImageControlAndTheHistogram()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                var image = new Painted(program, ImageCanvas(program));
                var histogram = new Painted(program, program.MainPage.FindByName<ImageHistogramViewer>("HistViewer").FindByName<SKCanvasView>("MainCanvas"));
                int histogramBefore = histogram.Read(b => Drawn(b));

                CaptureTests.Connect(program);
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));

                // The image is drawn in grey inside the frame outline.
                DuskProgram.WaitFor(() => image.Read(b => Greys(b).Count(g => g > 0)) > 1000, CaptureTests.Timeout);
                DuskProgram.WaitFor(() => histogram.Read(b => Drawn(b)) > histogramBefore, CaptureTests.Timeout);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AutoRangeAndStretchFromTheDisplayWindowChangeTheDisplayedLevels()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                DisplayWindowVM display = program.ViewModel.DisplayWindowVM;
                IPixelStretcher stretcher = program.ViewModel.ImageHistogram.PixelStretcher;
                var image = new Painted(program, ImageCanvas(program));
                CaptureTests.Connect(program);
                program.RunOnMainLoop(() =>
                {
                    CaptureTests.Item<ISettingsEditorBoolItem>(display.ImageSettings, "AutoRange").Value = true;
                    CaptureTests.Item<ISettingsEditorSimpleEnumItem>(display.ImageSettings, "AutoRangeType").Value = AutoRangeCalculatorType.FullRange;
                });
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));
                DuskProgram.WaitFor(() => image.Read(b => Greys(b).Count(g => g > 0)) > 1000, CaptureTests.Timeout);
                var fullRange = program.RunOnMainLoop(() => (stretcher.Black.Value.Value, stretcher.White.Value.Value));
                double fullRangeMean = image.Read(b => Greys(b).Average());

                // A tighter automatic range stretches the same image brighter.
                program.RunOnMainLoop(() => CaptureTests.Item<ISettingsEditorSimpleEnumItem>(display.ImageSettings, "AutoRangeType").Value = AutoRangeCalculatorType.High);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => (stretcher.Black.Value.Value, stretcher.White.Value.Value)) != fullRange, CaptureTests.Timeout);
                var high = program.RunOnMainLoop(() => (stretcher.Black.Value.Value, stretcher.White.Value.Value));
                Assert.True(high.Item2 - high.Item1 < fullRange.Item2 - fullRange.Item1);
                DuskProgram.WaitFor(() => image.Read(b => Greys(b).Average()) > fullRangeMean + 1, CaptureTests.Timeout);

                // With the automatic range off, the levels stay where they are set.
                program.RunOnMainLoop(() =>
                {
                    CaptureTests.Item<ISettingsEditorBoolItem>(display.ImageSettings, "AutoRange").Value = false;
                    Assert.False(stretcher.AutoRange.Value);
                    stretcher.White.Value.Value = stretcher.Black.Value.Value + 1;
                });
                DuskProgram.WaitFor(() => image.Read(b => Greys(b).Average()) > 200, CaptureTests.Timeout);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void RecentreRefitsTheImageAfterADrag()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                ImageControl control = program.MainPage.FindByName<ImageControl>("MainImageControl");
                Frame buttonFrame = program.MainPage.FindByName<Frame>("ButtonFrame");
                var image = new Painted(program, ImageCanvas(program));
                CaptureTests.Connect(program);
                CaptureTests.TakeImage(program, TimeSpan.FromMilliseconds(50));
                DuskProgram.WaitFor(() => image.Read(b => Greys(b).Count(g => g > 0)) > 1000, CaptureTests.Timeout);
                SKRectI fitted = image.Read(b => Outline(b));

                // A drag with the left button, as the pointer effect reports it.
                program.RunOnMainLoop(() =>
                {
                    TouchEffect touch = control.FindByName<SKCanvasView>("CrosshairCanvas").Parent.Effects.OfType<TouchEffect>().Single();
                    touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftPressed, new Point(100, 100)));
                    touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftMoved, new Point(150, 100)));
                    touch.OnTouchAction(control, new TouchActionEventArgs(TouchActionType.LeftReleased, new Point(150, 100)));
                    Assert.True(buttonFrame.IsVisible);
                });
                DuskProgram.WaitFor(() => image.Read(b => Outline(b)).Left == fitted.Left + 50, CaptureTests.Timeout);

                program.RunOnMainLoop(() =>
                {
                    program.MainPage.FindByName<IxsalinImageButton>("RecentreButton").Action.Perform();
                    Assert.False(buttonFrame.IsVisible);
                });
                DuskProgram.WaitFor(() => image.Read(b => Outline(b)) == fitted, CaptureTests.Timeout);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void PixelValueSwitchOfTheDisplayWindowReachesTheImageControl()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                ImageControl control = program.MainPage.FindByName<ImageControl>("MainImageControl");
                program.RunOnMainLoop(() =>
                {
                    Switch pixelValue = DuskProgram.PageOf(program.Window("Main Display Settings")).LogicalChildrenAndSelf().OfType<Switch>().Single(s => s.BindingContext == program.ViewModel.DisplayWindowVM);
                    Assert.False(control.ShowPixelValue);
                    pixelValue.IsToggled = true;
                    Assert.True(program.ViewModel.DisplayWindowVM.PixelValue);
                    Assert.True(program.ViewModel.ShowPixelValue);
                    Assert.True(control.ShowPixelValue);
                    pixelValue.IsToggled = false;
                    Assert.False(control.ShowPixelValue);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void GuideDisplaySettingsWindowReachesTheGuideImageControl()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                program.RunOnMainLoop(() =>
                {
                    ImageControl control = DuskProgram.PageOf(program.Window("Guide")).FindByName<ImageControl>("GuideImageControl");
                    var switches = DuskProgram.PageOf(program.Window("Guide Display Settings")).LogicalChildrenAndSelf().OfType<Switch>().ToList();
                    Assert.Same(program.ViewModel.GuideVM.ImageControlSettings, control.Settings);
                    Assert.False(control.Settings.XFlip.Value);
                    switches.Single(s => s.BindingContext is ISettingsEditorItemManager item && item.ID == "XFlip").IsToggled = true;
                    Assert.True(control.Settings.XFlip.Value);

                    Assert.False(control.ShowPixelValue);
                    switches.Single(s => s.BindingContext == program.ViewModel.GuideDisplayWindowVM).IsToggled = true;
                    Assert.True(control.ShowPixelValue);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        static SKCanvasView ImageCanvas(DuskProgram program)
        {
            return program.MainPage.FindByName<ImageControl>("MainImageControl").FindByName<SKCanvasView>("MainCanvas");
        }

        /// <summary>
        /// Grey levels of the pixels drawn in grey.
        /// </summary>
        internal static int[] Greys(SKBitmap bitmap)
        {
            return bitmap.Pixels.Where(p => p.Alpha > 0 && p.Red == p.Green && p.Green == p.Blue).Select(p => (int)p.Red).DefaultIfEmpty(0).ToArray();
        }

        static int Drawn(SKBitmap bitmap)
        {
            return bitmap.Pixels.Count(p => p.Alpha > 0);
        }

        /// <summary>
        /// The bounds of the red frame outline.
        /// </summary>
        static SKRectI Outline(SKBitmap bitmap)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    SKColor c = bitmap.GetPixel(x, y);
                    if (c.Red == 255 && c.Green == 0 && c.Blue == 0)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            return new SKRectI(left, top, right, bottom);
        }

        /// <summary>
        /// Keeps what a canvas view painted last, after the program's own painting.
        /// </summary>
        internal sealed class Painted
        {
            readonly DuskProgram program;
            SKBitmap last;

            public Painted(DuskProgram program, SKCanvasView view)
            {
                this.program = program;
                program.RunOnMainLoop(() =>
                {
                    view.PaintSurface += (s, e) =>
                    {
                        using (SKImage snapshot = e.Surface.Snapshot())
                        {
                            last?.Dispose();
                            last = SKBitmap.FromImage(snapshot);
                        }
                    };
                    view.InvalidateSurface();
                });
            }

            public T Read<T>(Func<SKBitmap, T> read)
            {
                return program.RunOnMainLoop(() => last == null ? default(T) : read(last));
            }
        }
    }
}
