using System;
using System.IO;
using System.Text;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Reads and writes FITS files: 80-character header cards in 2880-byte blocks, then the pixels
    /// big-endian, 16-bit signed with BZERO 32768, or 8-bit.
    /// </summary>
    public static class FITSParser
    {
        private const int BlockSize = 2880;

        private const int CardSize = 80;

        #region Save

        public static void SaveFitsFile(string path, FITSHeader header, ushort[] pixels, bool is8Bit)
        {
            SaveFitsFile(path, header, pixels, header.Width * header.Height, is8Bit);
        }

        public static void SaveFitsFile(string path, FITSHeader header, IPixelList pixels, bool is8Bit)
        {
            SaveFitsFile(path, header, pixels.RawArray, pixels.NmrPixel, is8Bit);
        }

        public static void SaveFitsFile(Stream outStream, FITSHeader header, IPixelList pixels, bool is8Bit)
        {
            SaveFitsFile(outStream, header, pixels.RawArray, pixels.NmrPixel, is8Bit);
        }

        public static void SaveFitsFile(string path, FITSHeader header, ushort[] pixels, int nPixel, bool is8Bit)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                SaveFitsFile(stream, header, pixels, nPixel, is8Bit);
            }
        }

        public static void SaveFitsFile(Stream outStream, FITSHeader header, ushort[] pixels, int nPixel, bool is8Bit)
        {
            if (is8Bit)
            {
                header.NmrDataBits = 8;
                header.BZero = 0;
            }
            using (var writer = new StreamWriter(outStream, Encoding.ASCII, 4096, true))
            {
                header.WriteTo(writer);
            }
            var bytesPerPixel = is8Bit ? 1 : 2;
            var size = nPixel * bytesPerPixel;
            var data = new byte[(size + BlockSize - 1) / BlockSize * BlockSize];
            for (var i = 0; i < nPixel; i++)
            {
                if (is8Bit)
                {
                    data[i] = (byte)(pixels[i] >> 8);
                }
                else
                {
                    var value = (ushort)(pixels[i] - 32768);
                    data[2 * i] = (byte)(value >> 8);
                    data[2 * i + 1] = (byte)value;
                }
            }
            outStream.Write(data, 0, data.Length);
            outStream.Flush();
        }

        #endregion

        #region Read

        public static bool TryReadFitsFileMono(string file, out IMonoImage image, IHotPixelRemoverMono hotPixelRemover)
        {
            image = null;
            if (!GetImageDetails(file, out var details, out var pixels, out var imageType))
            {
                return false;
            }
            image = new MonoImage(details, new PixelList(pixels, details.Width, details.Height), hotPixelRemover);
            return true;
        }

        public static bool TryReadFitsFileColour(string file, out IColourImage image, IDebayer debayer)
        {
            image = null;
            if (!GetImageDetails(file, out var details, out var pixels, out var imageType))
            {
                return false;
            }
            image = new ColourImage(details, new PixelList(pixels, details.Width, details.Height), debayer);
            return true;
        }

        /// <summary>
        /// Reads a FITS file. The exposure is taken from the header when it gives one, else
        /// exposureSecs; x and y give the frame's origin. The type is null when the header doesn't
        /// say whether the frame is colour.
        /// </summary>
        public static bool GetImageDetails(string path, out IImageDetails details, out ushort[] pixels, out ImageType? imageType, double exposureSecs = 1, int x = 0, int y = 0)
        {
            details = null;
            pixels = null;
            imageType = null;
            try
            {
                var bytes = File.ReadAllBytes(path);
                var header = new FITSHeader();
                var dataStart = ReadHeader(header, bytes.Length, i => bytes[i]);
                if (dataStart < 0 || !IsReadable(header))
                {
                    return false;
                }
                var n = header.Width * header.Height;
                if (dataStart + n * Math.Abs(header.NmrDataBits) / 8 > bytes.Length)
                {
                    return false;
                }
                pixels = new ushort[n];
                ReadPixels(header, pixels, i => bytes[dataStart + i]);
                details = CreateDetails(header, exposureSecs, x, y);
                imageType = GetImageType(header);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool GetImageDetails(string path, out IImageDetails details, IPixelListEditor pixelList, out ImageType? imageType, double exposureSecs = 1, int x = 0, int y = 0)
        {
            if (!GetImageDetails(path, out details, out var pixels, out imageType, exposureSecs, x, y))
            {
                return false;
            }
            pixelList.CopyFrom(new PixelList(pixels, details.Width, details.Height));
            return true;
        }

        public static unsafe bool GetImageDetails(IIxsalinMemoryMappedFileReader file, out IImageDetails details, IPixelListEditor pixelList, out ImageType? imageType, double exposureSecs = 1, int x = 0, int y = 0)
        {
            details = null;
            imageType = null;
            if (file == null || !file.IsValid)
            {
                return false;
            }
            using (var pointer = file.CreateBytePointer())
            {
                var p = pointer.Pointer;
                var header = new FITSHeader();
                var dataStart = ReadHeader(header, int.MaxValue, i => p[i]);
                if (dataStart < 0 || !IsReadable(header))
                {
                    return false;
                }
                var pixels = new ushort[header.Width * header.Height];
                ReadPixels(header, pixels, i => p[dataStart + i]);
                details = CreateDetails(header, exposureSecs, x, y);
                imageType = GetImageType(header);
                pixelList.CopyFrom(new PixelList(pixels, header.Width, header.Height));
                return true;
            }
        }

        /// <summary>
        /// Adds cards to the header up to END and gives where the data starts, or -1.
        /// </summary>
        private static int ReadHeader(FITSHeader header, int length, Func<int, byte> getByte)
        {
            var card = new char[CardSize];
            for (var position = 0; position + CardSize <= length; position += CardSize)
            {
                for (var i = 0; i < CardSize; i++)
                {
                    card[i] = (char)getByte(position + i);
                }
                var status = header.TryAddLine(new string(card));
                if (status == FITSHeaderAddStatus.End)
                {
                    return (position / BlockSize + 1) * BlockSize;
                }
                if (status == FITSHeaderAddStatus.Error)
                {
                    return -1;
                }
            }
            return -1;
        }

        private static bool IsReadable(FITSHeader header)
        {
            return header.Width > 0 && header.Height > 0 && (header.NmrDataBits == 8 || header.NmrDataBits == 16);
        }

        private static void ReadPixels(FITSHeader header, ushort[] pixels, Func<int, byte> getByte)
        {
            var scale = header.BScale == 0 ? 1 : header.BScale;
            for (var i = 0; i < pixels.Length; i++)
            {
                double raw = header.NmrDataBits == 8 ? getByte(i) : (short)((getByte(2 * i) << 8) | getByte(2 * i + 1));
                var value = header.BZero + scale * raw;
                if (header.NmrDataBits == 8)
                {
                    value *= 257;
                }
                pixels[i] = (ushort)Math.Max(0, Math.Min(ushort.MaxValue, Math.Round(value)));
            }
        }

        private static IImageDetails CreateDetails(FITSHeader header, double exposureSecs, int x, int y)
        {
            var exposure = header.ExposureSecs > 0 ? header.ExposureSecs : exposureSecs;
            return new ImageDetails(x, y, header.Width, header.Height, header.XBinning, header.YBinning,
                header.XPixSize, header.YPixSize, TimeSpan.FromSeconds(exposure), header.DateObs,
                header.BayOffX, header.BayOffY, header.Gain, header.Offset, header.Filter, header.SetTemp, header.CCDTemp);
        }

        private static ImageType? GetImageType(FITSHeader header)
        {
            if (!header.HasColourValue)
            {
                return null;
            }
            return header.IsColour ? ImageType.Colour : ImageType.Mono;
        }

        #endregion
    }
}
