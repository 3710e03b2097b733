using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageStackingSettingsDetails
    {
        bool StackImage { get; set; }

        bool InfiniteStacking { get; set; }

        IRangeDetails StackLimit { get; }

        PixelCombineType PixelCombineType { get; set; }

        bool RejectFWHM { get; set; }

        IRangeDetails FWHMRejectLevel { get; }
    }
}
