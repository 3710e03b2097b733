/*
 * Builds every valid triangle from all three-star combinations, with minSide as the shortest
 * allowed side, into an OrderedArray compared by Length. Fewer than three stars give an empty
 * list; n stars try up to n(n−1)(n−2)/6 triangles, 120 for 10.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StarTriangleCalculator
    {
        public static IArray<IStarTriangle> CalculateTriangles(
                                        IArray<IImageStar> imageStars,
                                        double minSide)
        {
            var list = new OrderedArray<IStarTriangle>(
                            (a, b) =>
                            {
                                // Never reports equality: equal lengths compare as LessThan.
                                return a.Length > b.Length ? InEquality.MoreThan : InEquality.LessThan;
                            });
            int count = imageStars.Count;
            if (count < 3)
            {
                return list;
            }

            for (int i = 0; i < count - 2; ++i)
            {
                var starI = imageStars[i];
                for (int j = i + 1; j < count - 1; ++j)
                {
                    var starJ = imageStars[j];

                    // Skipping close i–j pairs avoids building triangles that StarTriangle would
                    // reject for that side anyway.
                    if (starI.Position.DistanceTo(starJ.Position) < minSide)
                    {
                        continue;
                    }

                    for (int k = j + 1; k < count; ++k)
                    {
                        var starK = imageStars[k];

                        var triangle = new StarTriangle(starI, starJ, starK, minSide);
                        if (triangle.IsValid)
                        {
                            list.Add(triangle);
                        }
                    }
                }
            }

            return list;
        }
    }
}
