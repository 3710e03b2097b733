/*
 * Matches two point sets by comparing distances within each set, so a set that has been moved or
 * rotated can still match. For each start pair (i1, i2), CalculatePairs pairs up the other points
 * whose distance from the start agrees within MatchTol. CheckAllPairs then keeps the pairs whose
 * distances to later pairs also agree, and the caller's checker decides whether the resulting
 * PointPair list counts. The required count starts at six and drops by one, down to four, after
 * every start pair fails. PointDistanceInfo caches each set's distances.
 */
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public class PointPair : IPointPair
    {
        public PointPair(Point2D one, Point2D two, double distance)
        {
            One = one;
            Two = two;
            Distance = distance;
        }

        public PointPair(Point2D one, Point2D two)
            : this(one, two, 0)
        {
            // The three-argument constructor stores 0 first; this replaces it with the real
            // distance.
            Distance = one.DistanceTo(two);
        }

        public Point2D One { get; private set; }
        public Point2D Two { get; private set; }
        public double Distance { get; private set; }
    }

    public class PointsMatcher
    {
        #region Constants
        
        /// <summary>
        /// Tolerance passed to Equation.Compare when two distances count as equal.
        /// </summary>
        const double MatchTol = 2.5;
        #endregion
        
        #region Unordered Match 
    
        public static bool MatchPoints(IArray<Point2D> one, IArray<Point2D> two, bool isOrdered, IMatchedPointsChecker checker)
        {
            var decom1 = new PointDistanceInfo(one);
            var decom2 = new PointDistanceInfo(two);

            return MatchPoints(one, two, decom1, decom2, 6, isOrdered, checker);
        }

        private static bool MatchPoints(IArray<Point2D> one, IArray<Point2D> two, PointDistanceInfo decom1, PointDistanceInfo decom2, int nPointMin, bool isOrdered, IMatchedPointsChecker checker)
        {
            SimpleArray<IPointPair> pairs = new SimpleArray<IPointPair>();

            int nPoint1 = one.Count, nPoint2 = two.Count;

            // With too few points for nPointMin, the search retries with one fewer, down to 4. For
            // example, sets of 5 and 8 points skip the six-point search and start at five.
            if (nPoint1 < nPointMin || nPoint2 < nPointMin)
            {
                if (nPointMin <= 4)
                    return false;
                return MatchPoints(one, two, decom1, decom2, nPointMin - 1, isOrdered, checker);
            }

            // Tries every start pair, and the first pair set the checker accepts ends the search.
            for (int i1 = 0; i1 < nPoint1; i1++)
            {
                for (int i2 = 0; i2 < nPoint2; i2++)
                {
                    var indices = CalculatePairs(decom1, decom2, i1, i2, isOrdered); 

                    if (indices.Count < nPointMin)
                        continue;

                    indices = CheckAllPairs(decom1, decom2, indices);
                    if (indices.Count < nPointMin)
                        continue;

                    // pairs is reused across start pairs, so the checker gets the same array
                    // object each time with new contents.
                    pairs.Clear();
                    foreach(var pair in indices)
                    {
                        pairs.Add(new PointPair(one[pair.I], two[pair.J]), true);
                    }

                    if (checker.CheckPoints(pairs))
                        return true;
                }
            }

            if (nPointMin <= 4)
                return false;
            return MatchPoints(one, two, decom1, decom2, nPointMin - 1, isOrdered, checker);
        }

        private static IArray<PointIndexPair> CalculatePairs(PointDistanceInfo decom1, PointDistanceInfo decom2, int i, int j, bool isOrdered)
        {
            if (isOrdered)
                return CalculatePairsOrdered(decom1, decom2, i, j);
            return CalculatePairsUnOrdered(decom1, decom2, i, j);
        }

        private static IArray<PointIndexPair> CalculatePairsOrdered(PointDistanceInfo decom1, PointDistanceInfo decom2, int i, int j)
        {
            SimpleArray<PointIndexPair> results = new SimpleArray<PointIndexPair>();
            results.Add(new PointIndexPair(i, j), true);
            

            int nPoint1 = decom1.NmrPoint;
            int nPoint2 = decom2.NmrPoint;

            // j1 only moves forward, so ordered matching keeps both sets in the same cyclic order.
            // For example, distances from the start of 3, 5, 7 against 3, 4, 5, 7 pair 3–3, 5–5
            // and 7–7 and skip the 4.
            int j1 = 1;
            for (int i1 = 1; i1 < nPoint1; i1++)
            {
                // The modulo wraps the walk; with 5 points and i=3, i1=1..4 visits indices 4, 0,
                // 1, 2.
                int index1 = (i + i1) % nPoint1;
                double distance1 = decom1.GetDistance(i, index1);

                for (int j2 = j1; j2 < nPoint2; j2++)
                {
                    int index2 = (j + j2) % nPoint2;
                    double distance2 = decom2.GetDistance(j, index2);
                    var match = Equation.Compare(distance1, distance2, MatchTol);
                    if (match == InEquality.Equal)
                    {
                        results.Add(new PointIndexPair(index1, index2), true);
                        j1 = j2 + 1;
                        break;
                    }
                }
            }

            return results;
        }

        private static IArray<PointIndexPair> CalculatePairsUnOrdered(PointDistanceInfo decom1, PointDistanceInfo decom2, int i, int j)
        {
            SimpleArray<PointIndexPair> results = new SimpleArray<PointIndexPair>();
            results.Add(new PointIndexPair(i, j), true);

            int nPoint1 = decom1.NmrPoint;
            int nPoint2 = decom2.NmrPoint;

            for (int i1 = 1; i1 < nPoint1; i1++)
            {
                int index1 = (i + i1) % nPoint1;
                double distance1 = decom1.GetDistance(i, index1);

                for (int j1 = 1; j1 < nPoint2; j1++)
                {
                    int index2 = (j + j1) % nPoint2;
                    double distance2 = decom2.GetDistance(j, index2);
                    var match = Equation.Compare(distance1, distance2, MatchTol);
                    // Takes the first set-two point within tolerance, not the closest one, and may
                    // reuse a set-two point that is already paired.
                    if (match == InEquality.Equal)
                    {
                        results.Add(new PointIndexPair(index1, index2), true);
                        break;
                    }
                }
            }

            return results;
        }

        class PointDistanceInfo
        {
            private IArray<Point2D> points;
            private double?[,] distances;

            public PointDistanceInfo(IArray<Point2D> points)
            {
                this.points = points;
                int nPoint = points.Count;
                // Null entries mark distances not yet computed; only entries with i ≤ j are
                // filled.
                this.distances = new double?[nPoint, nPoint];
            }

            public double GetDistance(int i, int j)
            {
                // The swap makes (i, j) and (j, i) share one cache entry.
                if (i > j)
                    Tools.SwapValues(ref i, ref j);

                var cached = distances[i, j];
                if (cached.HasValue)
                    return cached.Value;
                double distance = points[i].DistanceTo(points[j]);
                distances[i, j] = distance;
                return distance;
            }

            public int NmrPoint { get { return points.Count; } }
        }

        private class PointIndexPair
        {
            public PointIndexPair(int i, int j)
            {
                I = i;
                J = j;
            }

            public int I { get; private set; }
            public int J { get; private set; }
        }
        
        #endregion
        
        #region Any Order match
        
        /// <summary>
        /// Pairs each setA point with its nearest setB point and keeps, for each setB point, only
        /// the closest setA point. For example, with A=(0,0),(1,0) and B=(0.9,0), both pick index
        /// 0, and the pair at distance 0.1 wins over the one at 0.9.
        /// </summary>
        private static IArray<IPointPair> CalulatePairs(IArray<Point2D> setA, IArray<Point2D> setB)
        {
            var dict = new Dictionary<int, IPointPair>();

            var nmrA = setA.Count;
            var nmrB = setB.Count;
            if (nmrA == 0 || nmrB == 0)
                return new SimpleArray<IPointPair>();

            for (int i = 0; i < nmrA; i++)
            {
                int j0;

                var pair1 = FindBestMatch(setA[i], setB, out j0);

                IPointPair pair2;

                if (dict.TryGetValue(j0, out pair2))
                {
                    if (pair1.Distance < pair2.Distance)
                        dict[j0] = pair1;
                }
                else
                    dict.Add(j0, pair1);
            }

            var pairs = new SimpleArray<IPointPair>();
            pairs.AddRange(dict.Values);

            return pairs;
        }

        private static IPointPair FindBestMatch(Point2D a, IArray<Point2D> setB, out int iBest)
        {
            iBest = -1;
            var dBest = double.MaxValue;
            var nmrB = setB.Count;

            for (int j = 0; j < nmrB; j++)
            {
                var b = setB[j];
                var d = a.DistanceTo(b);
                // The strict < keeps the first of several equally near points.
                if (d < dBest)
                {
                    dBest = d;
                    iBest = j;
                }
            }

            // setB must be non-empty; CalulatePairs checks this before calling.
            return new PointPair(a, setB[iBest], dBest);
        }
        #endregion
        
        /// <summary>
        /// Keeps a pair only if its distances to every later pair in set one match those in set two
        /// within MatchTol. Later pairs that are themselves dropped still count in this test, and
        /// the last pair is always kept.
        /// </summary>
        private static IArray<PointIndexPair> CheckAllPairs(PointDistanceInfo decom1, PointDistanceInfo decom2, IArray<PointIndexPair> pairs)
        {
            var set = new SimpleArray<PointIndexPair>();

            var nmr = pairs.Count;

            for (int i = 0; i < nmr; i++)
            {
                bool matches = true;
                var pair1 = pairs[i];
                for (int j = i + 1; j < nmr; j++)
                {
                    var pair2 = pairs[j];

                
                    if (Equation.Compare(decom1.GetDistance(pair1.I, pair2.I), decom2.GetDistance(pair1.J, pair2.J), MatchTol) != InEquality.Equal)
                    {
                        matches = false;
                        break;
                    }
                }

                if (matches)
                    set.Add(pair1, true);
            }

            return set;
        }
    }
}
