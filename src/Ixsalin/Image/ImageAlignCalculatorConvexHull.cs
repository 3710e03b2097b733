using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Aligns two images by their stars: the convex hulls of both star sets are matched by the
    /// distances between their corners, and when the hulls do not match, the brightest-looking
    /// (largest) stars are matched instead. The matched points give the rotation and shift by least
    /// squares; a match is accepted only when every pair then lies within MaxResidual pixels.
    /// </summary>
    public class ImageAlignCalculatorConvexHull : IImageAlignCalculator, IMatchedPointsChecker
    {
        private const int MaxStars = 30;
        private const double MaxResidual = 3.0;

        private IStarExtractor starExtractor;
        private Point2D centre;
        private IImageAlignParameters result;

        public ImageAlignCalculatorConvexHull(IStarExtractor starExtractor)
        {
            this.starExtractor = starExtractor;
            this.Reset();
        }

        public void Reset()
        {
            this.result = null;
        }

        public bool Calculate(IImage a, IImage b, out IImageAlignParameters parameters, out IImageAlignCalculatorItermediateResults intermediate, IArray<IImageStar> starsA, IArray<IImageStar> starsB)
        {
            this.Reset();
            this.centre = new Point2D(0.5 * a.Details.Width, 0.5 * a.Details.Height);

            var pointsA = GetLargest(starsA ?? this.starExtractor.ExtractStars(a));
            var pointsB = GetLargest(starsB ?? this.starExtractor.ExtractStars(b));

            bool found = PointsMatcher.MatchPoints(ConvexHullCalculator.Calculate(pointsA).Points, ConvexHullCalculator.Calculate(pointsB).Points, true, this)
                || PointsMatcher.MatchPoints(pointsA, pointsB, false, this);

            parameters = this.result;
            intermediate = new ImageAlignCalculatorItermediateResults();
            return found;
        }

        /// <summary>
        /// Rotation and shift that carry the Two points onto the One points; kept when every pair
        /// then agrees to within MaxResidual.
        /// </summary>
        public bool CheckPoints(IArray<IPointPair> points)
        {
            int count = points.Count;
            double oneX = 0, oneY = 0, twoX = 0, twoY = 0;
            foreach (var pair in points)
            {
                oneX += pair.One.X;
                oneY += pair.One.Y;
                twoX += pair.Two.X;
                twoY += pair.Two.Y;
            }

            oneX /= count;
            oneY /= count;
            twoX /= count;
            twoY /= count;

            double cross = 0, dot = 0;
            foreach (var pair in points)
            {
                double ax = pair.One.X - oneX, ay = pair.One.Y - oneY;
                double bx = pair.Two.X - twoX, by = pair.Two.Y - twoY;
                cross += bx * ay - by * ax;
                dot += bx * ax + by * ay;
            }

            double angle = Math.Atan2(cross, dot);
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            foreach (var pair in points)
            {
                double bx = pair.Two.X - twoX, by = pair.Two.Y - twoY;
                double x = cos * bx - sin * by + oneX;
                double y = sin * bx + cos * by + oneY;
                if (Equation.Pythag(x - pair.One.X, y - pair.One.Y) > MaxResidual)
                {
                    return false;
                }
            }

            // One = R(Two - centre) + centre + shift, so the shift is what remains at the centroids.
            double cx = twoX - this.centre.X, cy = twoY - this.centre.Y;
            var shift = new DPoint2D(oneX - (cos * cx - sin * cy) - this.centre.X, oneY - (sin * cx + cos * cy) - this.centre.Y);
            this.result = new ImageAlignParameters(shift, angle, this.centre);
            return true;
        }

        private static IArray<Point2D> GetLargest(IArray<IImageStar> stars)
        {
            var ordered = new OrderedArray<IImageStar>((x, y) => x.Radius > y.Radius ? InEquality.LessThan : InEquality.MoreThan, MaxStars);
            foreach (var star in stars)
            {
                ordered.Add(star);
            }

            var points = new SimpleArray<Point2D>();
            foreach (var star in ordered)
            {
                points.Add(star.Position);
            }

            return points;
        }
    }
}
