using SkiaSharp;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Graph
{
    /// <summary>
    /// A path together with the paint it is drawn with.
    /// </summary>
    public class IxsalinPath
    {
        public SKPath path;
        public SKPaint paint;

        public IxsalinPath(SKPath path, SKPaint paint)
        {
            this.path = path;
            this.paint = paint;
        }
    }
}
