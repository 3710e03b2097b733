// Stand-in for SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs (package not served here): the
// surface an SKCanvasView hands to its PaintSurface handlers, with its image information.
using System;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
