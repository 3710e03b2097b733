namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a plane in 3D space.
    /// </summary>
    public interface IPlane
    {
        /// <summary>
        /// Distance of a point from the plane.
        /// </summary>
        /// <param name="point">Point to measure.</param>
        /// <param name="abs">Whether to return the absolute distance.</param>
        /// <returns>Distance from the plane.</returns>
        double DistanceFromPlane(IPoint3D point, bool abs = true);

        /// <summary>
        /// Find the point on the plane at the given x and y.
        /// </summary>
        IPoint3D FindPointOnPlaneXY(double x, double y);

        /// <summary>
        /// Normal of the plane.
        /// </summary>
        IPoint3D Normal { get; }

        /// <summary>
        /// Length of the normal.
        /// </summary>
        double Pythag { get; }
    }
}
