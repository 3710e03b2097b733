using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The star positions of both images that were matched to find the alignment.
    /// </summary>
    public interface IImageAlignCalculatorItermediateResults
    {
        IArray<IPointPair> MatchedPoints { get; }
    }
}
