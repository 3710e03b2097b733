using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IHotPixel
    {
        Point2D Position { get; }

        double Value { get; }
    }
}
