using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageAlignParameters : IImageAlignParameters
    {
        public ImageAlignParameters(DPoint2D shift, double rotation, Point2D centre)
        {
            this.Shift = shift;
            this.Rotation = rotation;
            this.Centre = centre;
        }

        public DPoint2D Shift { get; private set; }

        public double Rotation { get; private set; }

        public Point2D Centre { get; private set; }
    }
}
