/*
 * Holds one frame from the camera: its details, its mono or colour type, its pixel list, its
 * binning info and its permanent hot pixel list. The static factories fix the type, and each one
 * takes the pixels either as a raw ushort array or as a ready pixel list. The ushort overloads
 * chain to the main constructor and wrap the array in a PixelList sized by details.Width and
 * details.Height. All properties have private setters and are assigned only in the constructor, so
 * the references do not change after construction.
 */
using Ixsalin.Core;
using System;
using System.Collections.Concurrent;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Image
{
    public class RawImage : IRawImage
    {
        public static IRawImage CreateMono(
            IImageDetails details,
            ushort[] pixels,
            IBinningInfo binningInfo,
            IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Mono, pixels, binningInfo, hotPixels);
        }

        public static IRawImage CreateMono(
            IImageDetails details,
            IPixelList pixels,
            IBinningInfo binningInfo,
            IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Mono, pixels, binningInfo, hotPixels);
        }

        public static IRawImage CreateColour(
            IImageDetails details,
            ushort[] pixels,
            IBinningInfo binningInfo,
            IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Colour, pixels, binningInfo, hotPixels);
        }

        public static IRawImage CreateColour(
            IImageDetails details,
            IPixelList pixels,
            IBinningInfo binningInfo,
            IPermanentHotPixelList hotPixels = null)
        {
            return new RawImage(details, ImageType.Colour, pixels, binningInfo, hotPixels);
        }

        /// <summary>
        /// This overload reads details.Width and details.Height to build the PixelList, so details
        /// must be non-null here. The list-taking constructor only stores details.
        /// </summary>
        public RawImage(
            IImageDetails details,
            ImageType type,
            ushort[] pixels,
            IBinningInfo binningInfo,
            IPermanentHotPixelList hotPixels = null)
            : this(details, type, new PixelList(pixels, details.Width, details.Height), binningInfo, hotPixels)
        {
        }

        public RawImage(
            IImageDetails details,
            ImageType type,
            IPixelList pixels,
            IBinningInfo binningInfo,
            IPermanentHotPixelList hotPixels = null)
        {
            this.Details = details;
            this.Type = type;
            this.Pixels = pixels;
            // A null hot pixel list becomes PermanentHotPixelList.Empty. HotPixels is therefore
            // never null, and callers can read HotPixels.Pixels without a check.
            this.HotPixels = hotPixels == null ? PermanentHotPixelList.Empty : hotPixels;
            // BinningInfo is stored exactly as passed, with no substitution for null.
            this.BinningInfo = binningInfo;
        }

        public IImageDetails Details
        {
            get;
            private set;
        }

        public ImageType Type
        {
            get;
            private set;
        }

        public IPixelList Pixels
        {
            get;
            private set;
        }

        public IPermanentHotPixelList HotPixels
        {
            get;
            private set;
        }

        public IBinningInfo BinningInfo
        {
            get;
            private set;
        }
    }
}
