using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Moves a point of the second image onto the first: rotate by Rotation (radians) about
    /// Centre, then add Shift.
    /// </summary>
    public interface IImageAlignParameters
    {
        DPoint2D Shift { get; }

        double Rotation { get; }

        Point2D Centre { get; }
    }
}
