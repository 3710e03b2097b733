using Ixsalin.Image;
using SkiaSharp.Views.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Image
{
    /// <summary>
    /// Holds where the crosshairs of an image canvas are drawn: not at all, fixed on the screen or
    /// moving with the image.
    /// </summary>
    public class CrossHairsControl
    {
        private SKCanvasView canvasView;

        public CrossHairsControl(SKCanvasView canvasView)
        {
            this.canvasView = canvasView;
        }

        public CrosshairMode CrosshairMode { get; set; }
    }
}
