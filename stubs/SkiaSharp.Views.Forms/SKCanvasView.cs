// Stand-in for SkiaSharp.Views.Forms.SKCanvasView (package not served here): a Xamarin.Forms view
// drawn by its PaintSurface handlers. Each paint gets a real raster SKSurface of the view's current
// size (one pixel a point); a view with no size is not painted. It paints when invalidated and when
// its size changes, on the main thread.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Has the view painted again; from another thread the paint is queued to the main thread.
        /// </summary>
        public void InvalidateSurface()
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(Paint);
            }
            else
            {
                Paint();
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
