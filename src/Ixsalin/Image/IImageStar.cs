using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A star found in an image: its centre, the size of its box and the x midpoints of its first
    /// and last rows.
    /// </summary>
    public interface IImageStar
    {
        Point2D Position { get; }

        int Width { get; }

        int Height { get; }

        double Radius { get; }

        double XStart { get; }

        double XEnd { get; }
    }
}
