using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageAlignCalculatorItermediateResults : IImageAlignCalculatorItermediateResults
    {
        public ImageAlignCalculatorItermediateResults(IArray<IPointPair> matchedPoints)
        {
            this.MatchedPoints = matchedPoints;
        }

        public IArray<IPointPair> MatchedPoints { get; private set; }
    }
}
