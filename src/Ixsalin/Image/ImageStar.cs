using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageStar : IImageStar
    {
        public ImageStar(double x, double y, int width, int height, double radius, double xStart, double xEnd)
            : this(new Point2D(x, y), width, height, radius, xStart, xEnd)
        {
        }

        public ImageStar(Point2D position, int width, int height, double radius, double xStart, double xEnd)
        {
            this.Position = position;
            this.Width = width;
            this.Height = height;
            this.Radius = radius;
            this.XStart = xStart;
            this.XEnd = xEnd;
        }

        public Point2D Position { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public double Radius { get; private set; }

        public double XStart { get; private set; }

        public double XEnd { get; private set; }
    }
}
