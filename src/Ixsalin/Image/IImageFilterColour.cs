using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageFilterColour
    {
        void FilterImage(IColourImage toFilter, IColourImage result, IImageFilterDetails filterDetails);

        void FilterImage(IColourImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1);
    }
}
