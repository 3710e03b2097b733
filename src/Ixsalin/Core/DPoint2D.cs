/*
 * Holds two readonly doubles as a 2D offset, with add and subtract, a dot product, a heading taken
 * from Math.Atan2 and conversion to a Point2D.
 */
using System;

namespace Ixsalin.Core
{
	public struct DPoint2D
	{
		readonly double dx;
		readonly double dy;

		public static DPoint2D Zero { get { return new DPoint2D(0, 0); } }

		public DPoint2D(double dx, double dy)
		{	
			this.dx = dx;
			this.dy = dy;
		}
	
		public static DPoint2D operator +(DPoint2D one, DPoint2D two)
		{
			return new DPoint2D(one.DX + two.DX, one.DY + two.DY);
		}

		public static DPoint2D operator -(DPoint2D one, DPoint2D two)
		{
			return new DPoint2D(one.DX - two.DX, one.DY - two.DY);
		}

		public Point2D CreatePoint()
		{
			return new Point2D(dx, dy);
		}

		public Angle CalcHeading()
		{
			// Atan2 takes y first and returns radians in [-π, π] measured from the +X axis, so (0,
			// 1) gives π/2.
			return new Angle(Math.Atan2(dy, dx));
		}
		
		public double Magnitude()
		{
			return Equation.Pythag(dx, dy);
		}

		public override string ToString()
		{
			return string.Format("{0:f2}, {1:f2}", dx, dy);
		}

		/// <summary>
		/// Example: (1, 2) dotted with (3, 4) is 3 + 8 = 11.
		/// </summary>
		public double Dot(DPoint2D two)
		{
			return dx * two.dx + dy * two.dy;
		}

		public double DX { get { return dx; } }
		public double DY { get { return dy; } }
	}
}
