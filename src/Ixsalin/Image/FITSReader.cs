/*
 * Reads FITS files into image objects and writes pixel lists back out as FITS. FITSReader asks
 * FITSParser for the header details, the pixels and the image type. When the file names no type,
 * it falls back to DefaultType. It then wraps the pixels in a colour image, a mono image, or a raw
 * image that carries standard binning and the reader's hot-pixel list. FITSSaverAction passes each
 * save straight to FITSParser, either to a path or to a stream.
 */
using SkiaSharp;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FITSReader : IFITSReader
    {
        private IHotPixelRemoverMono monoHotPixelRemover;
        private IDebayer debayer;
        private ImageType defaultType;

        /// <summary>
        /// Hot-pixel list given to every RawImage this reader creates; the same instance is passed
        /// each time and starts empty with zero size.
        /// </summary>
        private PermanentHotPixelList hpList;

        public FITSReader(IHotPixelRemoverMono monoHotPixelRemover, IDebayer debayer)
        {
            this.monoHotPixelRemover = monoHotPixelRemover;
            this.debayer = debayer;
            defaultType = ImageType.Mono;
            hpList = new PermanentHotPixelList(SimpleArray<int>.Empty,0, 0);
        }

        /// <summary>
        /// Returns null, and also sets rawPixels to null, when the parser cannot read the file.
        /// rawPixels works as a request: a non-null argument is replaced by a copy of the parsed
        /// pixels sized by details.NmrPixel(), while null stays null. Colour images get the debayer
        /// and mono images the hot-pixel remover.
        /// </summary>
        public IImage? ReadImage(string path, ref ushort[]? rawPixels, double exposureSecs = 1, int x = 0, int y = 0)
        {
            if (!FITSParser.GetImageDetails(path, out var details, out var pixels, out var imageType, exposureSecs, x, y))
            {
                rawPixels = null;
                return null;
            }

            // copy the raw pixels
            if (rawPixels != null)
            {
                var nmrpixel = details.NmrPixel();
                rawPixels = PixelListHelper.MakeCopy(pixels, nmrpixel);
            }

            if(imageType == null) // use the default type if the type isn't specified
                imageType = defaultType;

            var pixelList = new PixelList(pixels, details.Width, details.Height);
            if (imageType == ImageType.Colour)
            {
                return new ColourImage(details, pixelList, debayer);
            }
            return new MonoImage(details, pixelList, monoHotPixelRemover);
        }

        /// <summary>
        /// Like ReadImage but keeps the pixels as a raw image; here the parser supplies the pixel
        /// buffer.
        /// </summary>
        public IRawImage? ReadRawImage(string path, double exposureSecs = 1, int x = 0, int y = 0)
        {
            if (!FITSParser.GetImageDetails(path, out var details, out var pixels, out var imageType, exposureSecs, x, y))
            {
                return null;
            }

            if (imageType == null) // use the default type if the type isn't specified
                imageType = defaultType;

            return new RawImage(details, imageType.Value, pixels, BinningInfo.Standard, hpList);
        }

        /// <summary>
        /// The parser writes into the caller's pixelList, and the returned RawImage is built on
        /// that same object rather than on a new buffer.
        /// </summary>
        public IRawImage? ReadRawImage(string path, IPixelListEditor pixelList, double exposureSecs = 1, int x = 0, int y = 0)
        {
            if (!FITSParser.GetImageDetails(path, out var details, pixelList, out var imageType, exposureSecs, x, y))
            {
                return null;
            }

            if (imageType == null) // use the default type if the type isn't specified
                imageType = defaultType;

            return new RawImage(details, imageType.Value, pixelList, BinningInfo.Standard, hpList);
        }

        /// <summary>
        /// Same as the overload above, but reads from a memory-mapped file reader instead of a
        /// path.
        /// </summary>
        public IRawImage? ReadRawImage(IIxsalinMemoryMappedFileReader file, IPixelListEditor pixelList, double exposureSecs = 1, int x = 0, int y = 0)
        {
            if (!FITSParser.GetImageDetails(file, out var details, pixelList, out var imageType, exposureSecs, x, y))
            {
                return null;
            }

            if (imageType == null) // use the default type if the type isn't specified
                imageType = defaultType;

            return new RawImage(details, imageType.Value, pixelList, BinningInfo.Standard, hpList);
        }

        /// <summary>
        /// Type assumed for files whose header gives none; it is Mono until set.
        /// </summary>
        public ImageType DefaultType
        {
            get { return defaultType; }
            set { defaultType = value; }
        }
    }

    public class FITSSaverAction : IFITSSaverAction
    {
        /// <summary>
        /// Shared instance for callers that have no saver of their own.
        /// </summary>
        public static IFITSSaverAction App = new FITSSaverAction();

        public void Save(IPixelList pixels, string path, FITSHeader header, bool is8Bit)
        {
            FITSParser.SaveFitsFile(path, header, pixels, is8Bit);
        }

        public void Save(IPixelList pixels, Stream outStream, FITSHeader header, bool is8Bit)
        {
            FITSParser.SaveFitsFile(outStream, header, pixels, is8Bit);
        }
    }
}
