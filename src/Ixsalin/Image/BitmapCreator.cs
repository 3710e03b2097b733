using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Makes a 24-bit BMP file in memory from display bytes (one per pixel for mono, blue, green and
    /// red for colour) or from 16-bit pixels, of which the top 8 bits are shown.
    /// </summary>
    public class BitmapCreator : IIxsalinBitmapEditor
    {
        public BitmapCreator()
        {
            UseMemoryMappedFile = new SmartHandler<bool>(false);
            Bytes = new byte[0];
        }

        public byte[] Bytes { get; private set; }

        public BitmapType Type => BitmapType.Standard;

        public ISetableSmartHandler<bool> UseMemoryMappedFile { get; private set; }

        public T GetBitmapAs<T>() where T : class
        {
            return this as T;
        }

        /// <summary>
        /// Raw colour frames are debayered first.
        /// </summary>
        public void SetFrom(ushort[] pixels, ImageType type, int width, int height, int xBayerOffset, int yBayerOffset)
        {
            if (type == ImageType.Colour)
            {
                Debayer.Standard.Perform(pixels, width, height, xBayerOffset, yBayerOffset, out var red, out var green, out var blue);
                Create(width, height, (i, c) => (byte)((c == 0 ? blue[i] : c == 1 ? green[i] : red[i]) >> 8));
                return;
            }
            Create(width, height, (i, c) => (byte)(pixels[i] >> 8));
        }

        public void Update(IImage image)
        {
            var colour = image as IColourImage;
            if (colour != null)
            {
                var red = colour.RedPixels.RawArray;
                var green = colour.GreenPixels.RawArray;
                var blue = colour.BluePixels.RawArray;
                Create(image.Width(), image.Height(), (i, c) => (byte)((c == 0 ? blue[i] : c == 1 ? green[i] : red[i]) >> 8));
                return;
            }
            var pixels = ((IMonoImage)image).Pixels.RawArray;
            Create(image.Width(), image.Height(), (i, c) => (byte)(pixels[i] >> 8));
        }

        public unsafe void Update(IIxsalinMemoryMappedFile bytesFile, ImageType type, IImageDetails imageDetails)
        {
            using (var pointer = bytesFile.CreateBytePointer())
            {
                var p = pointer.Pointer;
                if (type == ImageType.Colour)
                {
                    Create(imageDetails.Width, imageDetails.Height, (i, c) => p[3 * i + c]);
                }
                else
                {
                    Create(imageDetails.Width, imageDetails.Height, (i, c) => p[i]);
                }
            }
        }

        /// <summary>
        /// getByte gives pixel i's blue (0), green (1) or red (2) byte. BMP rows run bottom up and
        /// are padded to 4 bytes.
        /// </summary>
        private void Create(int width, int height, Func<int, int, byte> getByte)
        {
            var rowSize = (3 * width + 3) / 4 * 4;
            var imageSize = rowSize * height;
            var bytes = new byte[54 + imageSize];
            using (var writer = new BinaryWriter(new MemoryStream(bytes)))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(bytes.Length);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)24);
                writer.Write(0);
                writer.Write(imageSize);
                writer.Write(2835);
                writer.Write(2835);
                writer.Write(0);
                writer.Write(0);
            }
            for (var y = 0; y < height; y++)
            {
                var row = 54 + (height - 1 - y) * rowSize;
                for (var x = 0; x < width; x++)
                {
                    var i = y * width + x;
                    for (var c = 0; c < 3; c++)
                    {
                        bytes[row + 3 * x + c] = getByte(i, c);
                    }
                }
            }
            Bytes = bytes;
        }
    }
}
