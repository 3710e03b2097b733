/*
 * Extension methods that return a new Point3D built from an IPoint3D, leaving the input point
 * unchanged.
 */
namespace Ixsalin.Core
{
	public static class IPont3DExtender
	{
		public static IPoint3D AddZ(this IPoint3D point, double z)
		{
			return new Point3D(point.X, point.Y, point.Z + z);
		}

		public static IPoint3D Minus(this IPoint3D one, IPoint3D two)
		{
			return new Point3D(one.X - two.X, one.Y - two.Y, one.Z - two.Z);
		}
	}
}
