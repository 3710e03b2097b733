/*
 * Builds a convex hull in the Graham-scan manner. The calculator picks a start point with the
 * lowest Y (ties go to the lowest X), orders the rest by the cosine of their angle from it and
 * feeds them to AddPoint. AddPoint pops the last point while the new one makes a non-left turn and
 * moves popped points to InternalPoints. Inputs of fewer than four points skip the sort.
 */
using System;

namespace Ixsalin.Core
{
    public class ConvexHull : IConvexHull
    {
        public ConvexHull()
        {
            points = new SimpleArray<Point2D>();
            internalPoints = new SimpleArray<Point2D>();
        }
        
        public void AddPoint(Point2D point)
        {
            // The first two points are taken as they come, since no turn can be tested yet; this
            // also ends the recursion below.
            if(points.Count < 2)
            {
                points.Add(point, true);
                return;
            }

            var a = points.FromEnd(1);
            var b = points.Last;
            var p = point;

            // Cross product of a→b and a→p; zero or negative pops b and repeats the test. For
            // example, a=(0,0), b=(1,0), p=(2,0) gives 1·0−0·2=0, so the collinear b is dropped,
            // while p=(2,1) gives 1 and is kept.
            if( ( (b.X - a.X) * (p.Y - a.Y) - (b.Y-a.Y)*(p.X-a.X) ) <= 0)
            {
                RemoveLastPoint();
                AddPoint(point);
                return;
            }

            points.Add(point, true);
        }

        public void RemoveLastPoint()
        {
            internalPoints.Add(points.Last, true);
            points.RemoveLast(true);
        }

        public IArray<Point2D> Points { get { return points; } } 

        public IArray<Point2D> InternalPoints { get { return internalPoints; } }

        #region Privates

        SimpleArray<Point2D> points;
        SimpleArray<Point2D> internalPoints;

        #endregion Privates
    }

    public class ConvexHullCalculator
    {
        /// <summary>
        /// Fewer than four input points are added without sorting; three points in clockwise order
        /// are added with the last two swapped.
        /// </summary>
        public static IConvexHull Calculate(IArray<Point2D> points)
        {
            var hull = new ConvexHull();
            if (points.Count < 4)
            {
                // Cross product of (p1−p0) and (p2−p0); a negative value means the three run
                // clockwise.
                if (points.Count == 3 &&
                    ((points[1].X - points[0].X) * (points[2].Y - points[0].Y) - (points[1].Y - points[0].Y) * (points[2].X - points[0].X)) < 0)
                {
                    hull.AddPoint(points[0]);
                    hull.AddPoint(points[2]);
                    hull.AddPoint(points[1]);
                    return hull;
                }
                // Other small inputs go through AddPoint's turn test, so three collinear points
                // lose the middle one.
                foreach (var point in points)
                    hull.AddPoint(point);
                return hull;
            }

            var p0 = FindAndRemoveFirstPoint(points, out points);

            var list = new OrderedArray<PointWithAngle> ( delegate(PointWithAngle a, PointWithAngle b)
            {
                return b.Angle > a.Angle ? InEquality.MoreThan : InEquality.LessThan;
            }, int.MaxValue);

            foreach(var p in points)
            {
                var op = p - p0;
                // Cosine of the angle from the +X axis; with p0 lowest it goes from 1 at 0° down
                // to −1 at 180°, e.g. p−p0=(3,4) gives 3/5=0.6. No remaining point equals p0, so
                // the magnitude is never zero.
                var cosine = op.DX / op.Magnitude();
                list.Add(new PointWithAngle(p, cosine));
            }

            hull.AddPoint(p0);
            hull.AddPoint(list[0].Point);

            var nmr = list.Count;
        
            for (int i = 1; i < nmr; i++ )
                hull.AddPoint(list[i].Point);

            return hull;
        }

        static Point2D FindAndRemoveFirstPoint(IArray<Point2D> points, out IArray<Point2D> remaining)
        {

            var list = new SimpleArray<Point2D>();
            var p0 = points[0];

            var nmr = points.Count;

            for (int i = 1; i < nmr; i++)
            {
                var p1 = points[i];
                var goAhead = true;
                
                // Compared with tolerance 0: a larger-Y candidate goes to the remaining list,
                // while a smaller-Y one replaces p0 and the old p0 goes to the list; only an equal
                // Y reaches the X test.
                switch(Equation.Compare(p0.Y, p1.Y, 0))
                {
                    case InEquality.LessThan:
                        list.Add(p1, true);
                        goAhead = false;
                        break;
                        
                    case InEquality.MoreThan:
                        list.Add(p0, true);
                        p0 = p1;
                        goAhead = false;
                        break;

                    case InEquality.Equal:

                        break;
                }
                if (!goAhead)
                    continue;

                // An equal Y is settled by X, with the smaller X becoming p0; an exact duplicate
                // of p0 matches neither case and is added nowhere.
                switch(Equation.Compare(p0.X, p1.X, 0))
                {
                        case InEquality.LessThan:
                            list.Add(p1, true);
                            break;

                        case InEquality.MoreThan:
                            list.Add(p0, true);
                            p0 = p1;
                            break;
                }
            }

            remaining = list;
            return p0; 
        }
        
        struct PointWithAngle
        {
            public PointWithAngle(Point2D point, double angle) : this()
            {
                Point = point;
                Angle = angle;
            }

            public Point2D Point { get; private set; }
            public double Angle { get; private set; }
        }
    }
}
