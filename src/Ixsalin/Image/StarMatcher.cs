/*
 * Pairs stars of two detections by nearest position, then keeps only pairs whose displacement
 * agrees with the rest. Each star of setA takes its closest star of setB; when several pick the
 * same setB star, only the closest pair survives. RemoveBadPairs then filters on the mean and SD
 * of the displacement components.
 */
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StarMatcher
    {
        public static IArray<IStarPair> CalulatePairs(IArray<IImageStar> setA, IArray<IImageStar> setB)
        {
			// Keyed by index in setB, so each setB star appears in at most one pair; the output
			// follows Dictionary value enumeration, not setA order.
			Dictionary<int, IStarPair> bestMatches = new Dictionary<int, IStarPair>(); 

            int countA = setA.Count;
            int countB = setB.Count;

            if (countA == 0 || countB == 0)
            {
                return new SimpleArray<IStarPair>();
            }

            for (int i = 0; i < countA; ++i)
			{
				int iBest;
				var best = FindBestMatch(setA [i], setB,out iBest);
				IStarPair found;
				if (bestMatches.TryGetValue (iBest, out found)) 
				{
					//handle two clashes
					if (best.Distance < found.Distance)
					{
						//replace
						bestMatches[iBest] = best;
					}
				} 
				else 
				{
					bestMatches.Add (iBest, best);
				}
			}

			//fix clashes
			var returnValue = new SimpleArray<IStarPair>();
			returnValue.AddRange (bestMatches.Values);

			return RemoveBadPairs (returnValue);
        }

        private static IStarPair FindBestMatch(IImageStar a, IArray<IImageStar> setB, out int iBest)
        {
            // An empty setB would leave iBest at -1; CalulatePairs returns before calling this. On
            // equal distances the lower index wins.
            iBest = -1;
            double bestDistance = double.MaxValue;
            int countB = setB.Count;
            for (int i = 0; i < countB; ++i)
            {
                var starB = setB[i];
                var distance = a.Position.DistanceTo(starB.Position);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    iBest = i;
                }
            }

            return new StarPair(a, setB[iBest], bestDistance);
        }

		private static IArray<IStarPair> RemoveBadPairs(IArray<IStarPair> pairs)
		{
			Stats statsX = new Stats();
			Stats statsY = new Stats ();

			foreach (var pair in pairs) 
			{
				statsX.AddData (pair.VectorAB.DX);
				statsY.AddData (pair.VectorAB.DY);
			}

			var dxMean = statsX.Mean;
			var dxSD = statsX.SD;
			var dyMean = statsY.Mean;
			var dySD = statsY.SD;

			SimpleArray<IStarPair> newPairs = new SimpleArray<IStarPair> ();
			foreach (var pair in pairs) 
			{
				// A pair stays only if Equation.Compare reports both DX and DY Equal against their
				// mean and SD.
				if (Equation.Compare (pair.VectorAB.DX, dxMean, dxSD) == InEquality.Equal) 
				{
					if (Equation.Compare (pair.VectorAB.DY, dyMean, dySD) == InEquality.Equal) 
					{
						newPairs.Add (pair);
					}
				}
			}

			return newPairs;
		}
			
    }
}
