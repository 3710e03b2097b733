using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Display levels, set by hand or found automatically from each image.
    /// </summary>
    public interface IPixelStretcher
    {
        ISmartRangeInt Black { get; }

        ISmartRangeInt White { get; }

        ISmartRangeInt Gray { get; }

        ISetableSmartHandler<bool> AutoRange { get; }

        ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; }

        ISmartRangeDouble NmrSD { get; }

        ISetableSmartHandler<bool> BoundToRange { get; }

        ISmartFunction<IPixelStretcherInfo> ValuesUpdated { get; }
    }
}
