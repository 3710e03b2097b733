using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IStarPair
    {
        IImageStar A { get; }

        IImageStar B { get; }

        double Distance { get; }

        DPoint2D VectorAB { get; }
    }
}
