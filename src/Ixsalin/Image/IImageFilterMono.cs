using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageFilterMono
    {
        void FilterImage(IMonoImage toFilter, IPixelListEditor result, IImageFilterDetails filterDetails, int gap = 1);

        void FilterImage(IMonoImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1);
    }
}
