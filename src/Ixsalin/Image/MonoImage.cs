using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// An image with one plane of pixels; the hot-pixel remover, when given, cleans the plane once.
    /// </summary>
    public class MonoImage : ImageBase, IMonoImage
    {
        public MonoImage(IImageDetails details, IPixelList pixels, IHotPixelRemoverMono hotPixelRemover = null)
            : base(ImageType.Mono, details)
        {
            if (hotPixelRemover != null)
            {
                hotPixelRemover.RemoveHotPixels(pixels);
            }
            Pixels = pixels;
        }

        public IPixelList Pixels { get; private set; }

        /// <summary>
        /// Judged on the mean against the same limit of 50000 as colour images.
        /// </summary>
        public bool IsSaturated => Pixels.Stats.Mean > 50000;

        public IStats GetUniStats()
        {
            return Pixels.Stats;
        }

        public void Save(string path, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
        {
            if (saveType == ImageSaveType.FIT)
            {
                FITSParser.SaveFitsFile(path, new FITSHeader(Details, false, is8Bit), Pixels, is8Bit);
            }
            else
            {
                BitmapSaver.SaveMono(path, saveType, is8Bit, this, buffer);
            }
        }

        public void Save(Stream outStream, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
        {
            if (saveType == ImageSaveType.FIT)
            {
                FITSParser.SaveFitsFile(outStream, new FITSHeader(Details, false, is8Bit), Pixels, is8Bit);
            }
            else
            {
                BitmapSaver.SaveMono(outStream, saveType, is8Bit, this, buffer);
            }
        }
    }
}
