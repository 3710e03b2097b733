/*
 * Stores a plane as a·x + b·y + c·z + d = 0, built either from three points or from a point and a
 * normal. It caches the normal's Equation.Pythag value and the normal divided by it for distance,
 * angle and height queries.
 */
using System;

namespace Ixsalin.Core
{
	public class Plane : IPlane
	{
		double a;
		double b;
		double c;
		double d;

		double pythag;
		IPoint3D uNormal;

		public Plane(IPoint3D one, IPoint3D two, IPoint3D three)
		{
			Set(one, two, three);
		}

		public Plane(IPoint3D point, IPoint3D normal)
		{
			SetNormal(point, normal);
		}

		public void Set(IPoint3D one, IPoint3D two, IPoint3D three)
		{
			var two_m_one = two.Minus(one);
			var three_m_one = three.Minus(one);

			var cross = two_m_one.CrossProduct(three_m_one);

			a = cross.X;
			b = cross.Y;
			c = cross.Z;

			// d makes the equation zero at the first point, so that point lies on the plane.
			d = -(a * one.X + b * one.Y + c * one.Z);

			pythag = Equation.Pythag(a, b, c);
			uNormal = new Point3D(a / pythag, b / pythag, c / pythag);
		}

		public void SetNormal(IPoint3D point, IPoint3D normal)
		{
			a = normal.X;
			b = normal.Y;
			c = normal.Z;

			d = -a * point.X - b * point.Y - c * point.Z;
			pythag = Equation.Pythag(a, b, c);
			uNormal = new Point3D(a / pythag, b / pythag, c / pythag);
		}

		public Angle AngleBetweenPlane(IPlane plane)
		{
			// Math.Acos yields [0, π], so normals facing opposite ways give π rather than 0.
			return Angle.FromRadians(Math.Acos(plane.Normal.DotProduct(uNormal)));
		}

		public double DistanceFromPlane(IPoint3D point, bool abs = true)
		{
			// The result is signed unless abs is true; its sign tells which side of the normal the
			// point lies on.
			var d = (a * point.X + b * point.Y + c * point.Z + this.d) / pythag;

			if (abs && d < 0.0)
				return -d;

			return d;
		}

		public IPoint3D FindPointOnPlaneXY(double x, double y)
		{
			// Solves the equation for z: with a = b = 0, c = 2 and d = -2, z is 1; a c of 0
			// divides by zero.
			return new Point3D(x, y, (-a * x - b * y - d) / c);
		}

		public IPoint3D Normal { get { return uNormal; } }

		public double Pythag { get { return pythag; } }
	}
}
