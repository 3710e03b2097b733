/*
 * Star geometry helpers: the mean position of a set of stars, shifting star pairs by per-image
 * centres, and the average A-minus-B shift across pairs.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class StarCalculator
	{
		public static Point2D CalculateCentre(IArray<IImageStar> stars)
		{
			Stats x = new Stats();
			Stats y = new Stats();

			foreach (IImageStar star in stars)
			{
				// The cast requires every star to be an ImageStar; any other IImageStar type
				// throws InvalidCastException.
				ImageStar s = (ImageStar)star;
				Point2D centre = s.Position;
				x.AddData(centre.X);
				y.AddData(centre.Y);
			}

			return new Point2D(x.Mean, y.Mean);
		}

		public static IArray<IStarPair> Adjust(IArray<IStarPair> pairs, Point2D aCentre, Point2D bCentre)
		{
			SimpleArray<IStarPair> ret = new SimpleArray<IStarPair>();
			foreach (StarPair pair in pairs)
			{
				IImageStar a = pair.A;
				IImageStar b = pair.B;

				// Each star is shifted by its own image's centre, and the pair distance is then
				// recomputed from the shifted positions.
				ImageStar newA = new ImageStar(a.Position.DiffAsPoint(aCentre), a.Width, a.Height, a.Radius, a.XStart, a.XEnd);
				ImageStar newB = new ImageStar(b.Position.DiffAsPoint(bCentre), b.Width, b.Height, b.Radius, b.XStart, b.XEnd);

				ret.Add(new StarPair(newA, newB, newA.Position.DistanceTo(newB.Position)));
			}

			return ret;
		}

		public static DPoint2D CalculateAverageShift(IArray<IStarPair> pairs)
		{
			Stats x = new Stats();
			Stats y = new Stats();
			// No pairs gives a zero shift. Example: A at (5,3) and B at (2,1) give a shift of
			// (3,2).
			if (pairs.Count == 0)
			{
				return new DPoint2D(0, 0);
			}

			foreach (IStarPair pair in pairs)
			{
				DPoint2D diff = pair.A.Position - pair.B.Position;
				x.AddData(diff.DX);
				y.AddData(diff.DY);
			}

			return new DPoint2D(x.Mean, y.Mean);
		}
	}
}
