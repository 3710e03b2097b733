using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Immutable 2D position, as opposed to the displacement DPoint2D.
	/// </summary>
	public struct Point2D
	{
		readonly double x;
		readonly double y;

		public Point2D(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public static DPoint2D operator -(Point2D one, Point2D two)
		{
			return new DPoint2D(one.X - two.X, one.Y - two.Y);
		}

		public static Point2D operator +(Point2D point, DPoint2D delta)
		{
			return new Point2D(point.X + delta.DX, point.Y + delta.DY);
		}

		public double DistanceTo(Point2D two)
		{
			return Equation.Pythag(x - two.x, y - two.y);
		}

		public override string ToString()
		{
			return string.Format("{0:f2}, {1:f2}", x, y);
		}

		public double X { get { return x; } }
		public double Y { get { return y; } }
	}
}
