using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;
using Ixsalin.Core;
using Ixsalin.Image;
using SkiaSharp;

namespace Ixsalin.Mac
{
    /// <summary>
    /// Writes images as JPEG and PNG through SkiaSharp and as TIFF through LibTiff.Net. Samples
    /// are 16 bits unless 8 bits are asked for; JPEG is always 8 bits. Colour images are written
    /// as RGB, mono images as grey.
    /// </summary>
    public class BitmapSaverPerformerMac : IBitmapSaverPerformer
    {
        public bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
        {
            using (FileStream stream = File.Create(path))
            {
                return SaveMono(stream, type, is8Bit, image, buffer);
            }
        }

        public bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
        {
            using (FileStream stream = File.Create(path))
            {
                return SaveColour(stream, type, is8Bit, image, buffer);
            }
        }

        public bool SaveMono(Stream outStream, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
        {
            return Save(outStream, type, is8Bit, image.Pixels);
        }

        public bool SaveColour(Stream outStream, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
        {
            return Save(outStream, type, is8Bit, image.RedPixels, image.GreenPixels, image.BluePixels);
        }

        static bool Save(Stream outStream, ImageSaveType type, bool is8Bit, params IPixelList[] planes)
        {
            switch (type)
            {
                case ImageSaveType.JPEG:
                    return SaveSkia(outStream, SKEncodedImageFormat.Jpeg, true, planes);
                case ImageSaveType.PNG:
                    return SaveSkia(outStream, SKEncodedImageFormat.Png, is8Bit, planes);
                case ImageSaveType.TIFF:
                    return SaveTiff(outStream, is8Bit, planes);
            }
            return false;
        }

        /// <summary>
        /// 8 bit images are laid out as grey or RGBA bytes. Skia encodes 16 bit PNG only from
        /// half floats (RGBA), whose 11 significant bits are what such a file keeps.
        /// </summary>
        static bool SaveSkia(Stream outStream, SKEncodedImageFormat format, bool is8Bit, IPixelList[] planes)
        {
            int width = planes[0].Width;
            int height = planes[0].Height;
            ushort[][] pixels = planes.Select(p => p.RawArray).ToArray();
            bool isGrey = is8Bit && planes.Length == 1;
            SKColorType colorType = isGrey ? SKColorType.Gray8 : is8Bit ? SKColorType.Rgba8888 : SKColorType.RgbaF16;
            var info = new SKImageInfo(width, height, colorType, SKAlphaType.Opaque);
            byte[] bytes = new byte[info.BytesSize];
            int samples = isGrey ? 1 : 4;
            int n = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < samples; c++)
                    {
                        ushort value = c == 3 ? ushort.MaxValue : pixels[pixels.Length == 1 ? 0 : c][y * width + x];
                        if (is8Bit)
                        {
                            n = WriteSample(bytes, n, value, 1, true);
                        }
                        else
                        {
                            n = WriteSample(bytes, n, ToHalf(value / 65535f), 2, BitConverter.IsLittleEndian);
                        }
                    }
                }
            }

            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                using (var pixmap = new SKPixmap(info, handle.AddrOfPinnedObject(), info.RowBytes))
                using (SKData data = pixmap.Encode(format, 95))
                {
                    if (data == null)
                    {
                        return false;
                    }
                    data.SaveTo(outStream);
                    return true;
                }
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The half float of a value from 0 to 1, its mantissa cut to 10 bits.
        /// </summary>
        static ushort ToHalf(float value)
        {
            int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
            int exponent = ((bits >> 23) & 0xff) - 127 + 15;
            int mantissa = bits & 0x7fffff;
            if (exponent <= 0)
            {
                if (exponent < -10)
                {
                    return 0;
                }
                return (ushort)((mantissa | 0x800000) >> (14 - exponent));
            }
            return (ushort)((exponent << 10) | (mantissa >> 13));
        }

        static bool SaveTiff(Stream outStream, bool is8Bit, IPixelList[] planes)
        {
            int width = planes[0].Width;
            int height = planes[0].Height;
            int bytesPerSample = is8Bit ? 1 : 2;
            ushort[][] pixels = planes.Select(p => p.RawArray).ToArray();
            var memory = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("image", "w", memory, new TiffStream()))
            {
                if (tiff == null)
                {
                    return false;
                }
                tiff.SetField(TiffTag.IMAGEWIDTH, width);
                tiff.SetField(TiffTag.IMAGELENGTH, height);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, planes.Length);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 8 * bytesPerSample);
                tiff.SetField(TiffTag.PHOTOMETRIC, planes.Length == 1 ? Photometric.MINISBLACK : Photometric.RGB);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
                tiff.SetField(TiffTag.ROWSPERSTRIP, height);
                tiff.SetField(TiffTag.COMPRESSION, Compression.NONE);

                byte[] row = new byte[width * planes.Length * bytesPerSample];
                for (int y = 0; y < height; y++)
                {
                    int n = 0;
                    for (int x = 0; x < width; x++)
                    {
                        foreach (ushort[] plane in pixels)
                        {
                            // LibTiff writes the samples in the machine's byte order and says so
                            // in the header.
                            n = WriteSample(row, n, plane[y * width + x], bytesPerSample, BitConverter.IsLittleEndian);
                        }
                    }
                    if (!tiff.WriteScanline(row, y))
                    {
                        return false;
                    }
                }
            }

            byte[] file = memory.ToArray();
            outStream.Write(file, 0, file.Length);
            return true;
        }

        /// <summary>
        /// An 8 bit sample keeps the top byte of the pixel.
        /// </summary>
        static int WriteSample(byte[] bytes, int n, ushort value, int bytesPerSample, bool littleEndian)
        {
            if (bytesPerSample == 1)
            {
                bytes[n] = (byte)(value >> 8);
                return n + 1;
            }
            bytes[n] = (byte)(littleEndian ? value : value >> 8);
            bytes[n + 1] = (byte)(littleEndian ? value >> 8 : value);
            return n + 2;
        }
    }
}
