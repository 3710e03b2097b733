// Stand-in for SkiaSharp.Views.Forms.SKCanvasView (package not served here): a Xamarin.Forms view
// drawn by its PaintSurface handlers. Each paint gets a real raster SKSurface of the view's current
// size (one pixel a point); a view with no size is not painted. As a native view does, it paints on
// the main thread's next pass after it is invalidated or resized, once for any number of
// invalidations before that.
using System;
using System.Threading;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        int paintQueued;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Has the view painted again on the main thread.
        /// </summary>
        public void InvalidateSurface()
        {
            if (Interlocked.Exchange(ref paintQueued, 1) == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    paintQueued = 0;
                    Paint();
                });
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        void Paint()
        {
            int width = (int)Math.Round(Width);
            int height = (int)Math.Round(Height);
            if (width <= 0 || height <= 0)
            {
                return;
            }

            var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (SKSurface surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }
    }
}
