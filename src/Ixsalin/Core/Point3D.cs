namespace Ixsalin.Core
{
	/// <summary>
	/// Immutable 3D position.
	/// </summary>
	public struct Point3D : IPoint3D
	{
		readonly double x;
		readonly double y;
		readonly double z;

		public Point3D(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public double X { get { return x; } }
		public double Y { get { return y; } }
		public double Z { get { return z; } }

		public double DotProduct(IPoint3D two)
		{
			return x * two.X + y * two.Y + z * two.Z;
		}

		public IPoint3D CrossProduct(IPoint3D two)
		{
			return new Point3D(y * two.Z - z * two.Y, z * two.X - x * two.Z, x * two.Y - y * two.X);
		}
	}
}
